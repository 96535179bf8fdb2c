/*
 * A Menu whose entries are Text labels and background Images, with one entry highlighted at a
 * time. SelectText resets every label to the unselected look, then enlarges, recolours and bolds
 * the chosen label and shows its children. SelectBackgroundSelection shows only the chosen
 * background and remembers its index. OnEnable reapplies both highlights at that index, so
 * reopening the screen restores the last entry.
 */
using com.brirorex.spear;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

public class SelectableScreen : Menu
{
	[SerializeField]
	protected int m_fontSizeUnselect = 20;
    [SerializeField]
	protected int m_fontSizeSelect = 30;
    /// <summary>
    /// 117/255 gives a mid grey in Unity's 0 to 1 colour range.
    /// </summary>
    [SerializeField]
	protected Color m_unselectedText = new Color(117 / 255f, 117 / 255f, 117 / 255f);
	[SerializeField]
	protected Color m_selectedText = new Color(255, 255, 255);
    [SerializeField]
	protected List<Text> m_listTextSelection;
    [SerializeField]
    private List<Image> m_listBackgroundSelection;
	protected int m_lastIndexElement;

    protected override void OnEnable()
    {
        base.OnEnable();

        // One index serves both lists, so they must line up entry for entry. The Count checks only
        // guard against empty lists.
        if(m_listTextSelection.Count > 0 && m_listTextSelection[m_lastIndexElement] != null)
        {
            SelectText(m_listTextSelection[m_lastIndexElement]);
        }

        if(m_listBackgroundSelection.Count > 0 && m_listBackgroundSelection[m_lastIndexElement] != null)
        {
            SelectBackgroundSelection(m_listBackgroundSelection[m_lastIndexElement]);
        }
    }

    public void SelectText(Text textSelected)
    {

            foreach (Text text in m_listTextSelection)
            {
                text.fontSize = m_fontSizeUnselect;
                text.color = m_unselectedText;
                text.fontStyle = FontStyle.Normal;
                // Enumerating a RectTransform walks its direct children, which are hidden on every
                // label that is not selected.
                foreach (RectTransform child in text.rectTransform)
                {
                    child.gameObject.SetActive(false);
                }
            }
            textSelected.fontSize = m_fontSizeSelect;
            textSelected.color = m_selectedText;
            textSelected.fontStyle = FontStyle.Bold;
            foreach (RectTransform child in textSelected.rectTransform)
            {
                child.gameObject.SetActive(true);
            }       
    }

    public void SelectBackgroundSelection(Image backgroundSelection)
    {
        foreach (Image image in m_listBackgroundSelection)
        {
            image.enabled = false;
        }

        backgroundSelection.enabled = true;
        // The index comes only from the background list; SelectText leaves it unchanged.
        m_lastIndexElement = m_listBackgroundSelection.IndexOf(backgroundSelection);
    }
}
