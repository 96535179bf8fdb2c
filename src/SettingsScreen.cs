/*
 * A settings menu built on SelectableScreen. It registers itself with UIManager in Awake. Each
 * time it opens, it loads the saved language, screen-shake and rumble choices and the music and
 * sound volumes into its controls, runs the base selection setup, and enables the close button
 * controller only while the game is paused. It also highlights entries in a second column of texts
 * and shows one hover image at a time.
 */
using com.brirorex.spear;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SettingsScreen : SelectableScreen
{
    [SerializeField]
    protected List<Text> m_listTextElementRight;
    [SerializeField]
    private ButtonController m_buttonControllerClosePause;
    [SerializeField]
    private List<Image> m_listHoverSelectedElement;

	[SerializeField]
	private HorizontalSelection m_buttonLanguage = default;
	[SerializeField]
	private HorizontalSelection m_buttonShakeScreen = default;
	[SerializeField]
	private HorizontalSelection m_buttonJoyConRumble = default;

	[SerializeField]
	private Slider m_sliderMusic = default;
	[SerializeField]
	private Slider m_sliderSounds = default;

	protected void Awake()
	{
		UIManager.Instance.m_settingsScreen = this;
	}

	protected override void OnEnable()
    {
		// Saved values are loaded before base.OnEnable, so the controls already show them when the
		// first element is selected.
		LoadData();
        base.OnEnable();
        
        if (GameManager.Instance.isInPause)
        {
            m_buttonControllerClosePause.enabled = true;
        }
        else
        {
            m_buttonControllerClosePause.enabled = false;
        }

    }

    /// <summary>
    /// Passing null only resets every right-hand text, leaving none highlighted. Null entries in
    /// the list are skipped.
    /// </summary>
    public void SelectRightText(Text textSelected = null)
    {
        foreach (Text text in m_listTextElementRight)
        {
            if (text != null)
            {
                text.fontSize = m_fontSizeUnselect;
                text.color = m_unselectedText;
                text.fontStyle = FontStyle.Normal;
            }
        }

        if (textSelected == null) { return; }

        textSelected.fontSize = m_fontSizeSelect;
        textSelected.color = m_selectedText;
        textSelected.fontStyle = FontStyle.Bold;
    }

    public void SelectHover(Image imageSelected)
    {
        // Hover images are toggled by activating their GameObjects, and imageSelected must not be
        // null.
        foreach (Image image in m_listHoverSelectedElement)
        {
            image.gameObject.SetActive(false);
        }

        imageSelected.gameObject.SetActive(true);
    }

	public void LoadData()
	{
		// PlayerPrefs returns 0 for a missing key, so a first run selects element 0 and sets the
		// sliders to 0.
		m_buttonLanguage.ForceSelectElement(PlayerPrefs.GetInt("Language"));
		m_buttonShakeScreen.ForceSelectElement(PlayerPrefs.GetInt("ShakeScreen"));
		m_buttonJoyConRumble.ForceSelectElement(PlayerPrefs.GetInt("Joy"));

		m_sliderMusic.value = PlayerPrefs.GetFloat("Music");
		m_sliderSounds.value = PlayerPrefs.GetFloat("Sound");
	}
}
