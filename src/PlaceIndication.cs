/*
 * Shows a place name in the saved language: the English text when the saved index equals
 * Localization.Languages.English, and the French text for every other saved value.
 */
using nAudio;
using UnityEngine;
using UnityEngine.UI;

public class PlaceIndication : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    public void UpdateText(PlaceIndicationData data)
    {
        if(PlayerPrefs.GetInt("Language") == (int)Localization.Languages.English)
        {
            m_text.text = data.English;
        }
        else
        {
            m_text.text = data.French;
        }
    }
}
