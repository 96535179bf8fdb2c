/*
 * Adapts a legacy UI Text to Localization_Component by reading and writing its text; m_text is
 * hidden in the Inspector, so Reset fills it from the same GameObject when the component is added.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Localization
{
    public class Localization_TextComponent : Localization_Component
    {
        [HideInInspector]
        public Text m_text;

        protected override void Reset()
        {
            m_text = GetComponent<Text>();
        }

        public override string GetText()
        {
            return m_text.text;
        }

        public override void SetText(string text)
        {
            m_text.text = text;
        }

    }
}
