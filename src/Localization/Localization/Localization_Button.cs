/*
 * Makes a UI Button switch the language: a click passes the serialized language to
 * Localization_EventManager.ChangeLanguage, and that language stays Unknown unless it is set in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Localization.Localization
{
    [RequireComponent(typeof(Button))]
    public class Localization_Button : MonoBehaviour
    {
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private Languages m_languageAssign = Languages.Unknown;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which fills
        /// m_button so that Start can subscribe to it.
        /// </summary>
        private void Reset()
        {
            m_button = GetComponent<Button>();
        }

        private void Start()
        {
            m_button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            Localization_EventManager.ChangeLanguage(m_languageAssign);
        }
    }
}
