using System;

namespace Localization
{
    /// <summary>
    /// Switches the language: it becomes Localization_Setting.CurrentLanguage (kept in PlayerPrefs)
    /// and every enabled Localization_Component shows its text again.
    /// </summary>
    public static class Localization_EventManager
    {
        public static event Action OnChangeLanguage;

        public static void ChangeLanguage(Languages language)
        {
            Localization_Setting.CurrentLanguage = language;
            OnChangeLanguage?.Invoke();
        }
    }
}
