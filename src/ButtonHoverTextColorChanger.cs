/*
 * Swaps a UI Text's color to a hover color while the pointer is over this object, and restores the
 * color captured at Start when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHoverTextColorChanger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEngine.UI.Text m_Text;
    public Color m_HoverColor;
    Color m_baseColor;
    void Start()
    {
        m_baseColor = m_Text.color;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        m_Text.color = m_HoverColor;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        m_Text.color = m_baseColor;
    }
}
