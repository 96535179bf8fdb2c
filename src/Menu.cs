/*
 * A base for menus that keeps a UI element selected for controller navigation. On enable, and
 * whenever the event system's selection becomes null, it selects the remembered element, or the
 * configured first element when none is remembered. Nothing is selected if no first element is
 * set. Enabling subscribes to UIManager.OnCloseMenu, whose handler forgets the remembered element
 * and unsubscribes; OnDestroy unsubscribes as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using com.brirorex.spear;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_firstSelectedGameObject;
    private GameObject m_oldSelectedElement;

    protected virtual void OnEnable()
    {
        SelectFirstGameObject();
        UIManager.OnCloseMenu += CloseMenu;
    }

    protected virtual void Update()
    {
        // This value is overwritten every frame, so a null selection leaves nothing remembered.
        // The stored element is therefore used only in OnEnable, where it restores the last
        // element that was selected before the menu was disabled.
        m_oldSelectedElement = EventSystem.current.currentSelectedGameObject;
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            SelectFirstGameObject();
        }

    }

    private void SelectFirstGameObject()
    {
        if (m_firstSelectedGameObject != null)
        {
            if (m_oldSelectedElement != null)
            {
                EventSystem.current.firstSelectedGameObject = m_oldSelectedElement;
                // The GameObject must carry a Selectable. OnSelect is also invoked directly, with
                // null event data, after Select.
                m_oldSelectedElement.GetComponent<Selectable>().Select();
                m_oldSelectedElement.GetComponent<Selectable>().OnSelect(null);
            }
            else
            {
                EventSystem.current.firstSelectedGameObject = m_firstSelectedGameObject;
                m_firstSelectedGameObject.GetComponent<Selectable>().Select();
                m_firstSelectedGameObject.GetComponent<Selectable>().OnSelect(null);
            }

        }
    }

    protected void CloseMenu()
    {
        m_oldSelectedElement = null;
        // Unsubscribing inside the handler makes it run once per opening; the next OnEnable
        // subscribes again.
        UIManager.OnCloseMenu -= CloseMenu;
    }

    protected virtual void OnDestroy()
    {
        UIManager.OnCloseMenu -= CloseMenu;
    }

}
