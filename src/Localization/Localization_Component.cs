using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Base of the text localizers: shows the translation of its text id in the current language
    /// when it is enabled and each time Localization_EventManager changes the language. The
    /// subclasses only read and write their own text widget.
    /// </summary>
    public abstract class Localization_Component : MonoBehaviour
    {
        [SerializeField]
        protected int m_textId;

        protected virtual void Reset()
        {
        }

        public abstract string GetText();

        public abstract void SetText(string text);

        protected virtual void OnEnable()
        {
            Localization_EventManager.OnChangeLanguage += UpdateText;
            UpdateText();
        }

        protected virtual void OnDisable()
        {
            Localization_EventManager.OnChangeLanguage -= UpdateText;
        }

        private void UpdateText()
        {
            SetText(Localization_Setting.GetTranslation(m_textId, Localization_Setting.CurrentLanguage, gameObject));
        }
    }
}
