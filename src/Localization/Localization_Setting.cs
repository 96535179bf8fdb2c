/*
 * Holds the translation table, keyed by text id and then by language, and loads it from XML
 * through Localization_ParseXML on first access. A translation request checks that the id and
 * language exist and returns a placeholder marker when an entry is missing or empty. Otherwise the
 * text goes through argument substitution (custom requests only), then colour-tag conversion, then
 * sprite-tag conversion. The current language and a version number are kept in PlayerPrefs.
 * Helpers also collect every loaded Text, TextMeshProUGUI and TextMeshPro object, including
 * inactive ones.
 */
using System.Collections.Generic;
using Localization.Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Localization
{
    public class Localization_Setting
    {
        public const string DEBUG_TAG = "[Localization] : ";

        /// <summary>
        /// The backing field is public, so setting it to null makes the next read of
        /// LocalizationDictionary reload the table from XML.
        /// </summary>
        public static Dictionary<int, Dictionary<Languages, string>> _LocalizationDictionary = null;
        public static Dictionary<int, Dictionary<Languages, string>> LocalizationDictionary
        {
            get
            {
                if (_LocalizationDictionary == null)
                {
                    // Only the first read parses the XML, and every later call returns the cached
                    // result.
                    _LocalizationDictionary = Localization_ParseXML.LoadDictionary_XML();
                }
                return _LocalizationDictionary;
            }
            set { _LocalizationDictionary = value; }
        }

        private const string _keyPlayerPref = "CurrentLanguage";
        public static Languages OriginalLanguage = Languages.English;


        private static int _version = 1;
        public static Languages CurrentLanguage
        {
            // Stored as the enum's int value; when no key has been saved yet, the default is
            // English (0).
            get { return (Languages)PlayerPrefs.GetInt(_keyPlayerPref, (int)Languages.English); }
            set { PlayerPrefs.SetInt(_keyPlayerPref, ((int)value)); }
        }

        public static int Version
        {
            get 
            {
                // Reads PlayerPrefs on every access and falls back to the last cached value when
                // the key is absent, which starts at 1.
                _version = PlayerPrefs.GetInt("versionLocalization", _version);
                return _version;
            }
            set 
            {
                PlayerPrefs.SetInt("versionLocalization", value);
                _version = value;
            }
        }


        /// <summary>
        /// Checks run in order: a missing id or language returns "miss &lt;id&gt;" and an empty
        /// string returns "no trad &lt;id&gt;", so an absent id 42 returns "miss &lt;42&gt;".
        /// </summary>
        public static string GetCustomTranslation(int textId, Languages translatedLanguage, params System.Object[] args)
        {
            if (!LocalizationDictionary.ContainsKey(textId) || !LocalizationDictionary[textId].ContainsKey(translatedLanguage))
                return "miss <" + textId + ">";
            if (string.IsNullOrEmpty(LocalizationDictionary[textId][translatedLanguage]))
                return "no trad <" + textId + ">";

            // Substitution runs first, so any inserted arguments also go through colour and sprite
            // tag conversion.
            return SetIconText(SetColorText(SetDynamiqueValues(LocalizationDictionary[textId][translatedLanguage], args)));
        }

        /// <summary>
        /// Replaces each placeholder {i} with args[i].ToString() for i from 0 up to args.Length -
        /// 1, so "Score {0}" with args [5] gives "Score 5"; placeholders with no matching argument
        /// stay as written.
        /// </summary>
        private static string SetDynamiqueValues(string v, params System.Object[] args)
        {
            string r = v;
            for (int i = 0; i < args.Length; i++)
            {
                if (r.Contains("{" + i + "}"))
                {
                    r = r.Replace("{" + i + "}", args[i].ToString());
                }
            }
            return r;
        }

        /// <summary>
        /// Runs only when "[c#" is present, turning "[c#ff0000]Red[c]" into
        /// "&lt;#ff0000&gt;Red&lt;/color&gt;"; "[c]" is replaced before the ']' pass, because
        /// otherwise it would become "[c&gt;".
        /// </summary>
        private static string SetColorText(string v)
        {
            string r = v;
            if (r.IndexOf("[c#") == -1)
                return r;

            r = r.Replace("[c]", "</color>");
            r = r.Replace("[c#", ("<" + "#"));
            r = r.Replace(']', '>');
            return r;
        }

        /// <summary>
        /// Runs only when "[s" is present: "[s" becomes "&lt;sprite=" and each ']' becomes '&gt;',
        /// so "[s3]" becomes "&lt;sprite=3&gt;", and the result is logged.
        /// </summary>
        private static string SetIconText(string v)
        {
            string r = v;
            if (r.IndexOf("[s") == -1)
                return r;

            r = r.Replace("[s", "<sprite=");
            r = r.Replace(']', '>');
            Debug.Log(r);
            return r;
        }

        /// <summary>
        /// Applies the same checks and tag conversions as GetCustomTranslation, without argument
        /// substitution.
        /// </summary>
        public static string GetTranslation(int textId, Languages translatedLanguage)
        {
            if (!LocalizationDictionary.ContainsKey(textId) || !LocalizationDictionary[textId].ContainsKey(translatedLanguage))
                return "miss <" + textId + ">";
            if (string.IsNullOrEmpty(LocalizationDictionary[textId][translatedLanguage]))
                return "no trad <" + textId + ">";

            return (SetIconText(SetColorText(LocalizationDictionary[textId][translatedLanguage])));
        }

        /// <summary>
        /// Works like the two-argument overload, but in the editor or a debug build a missing entry
        /// also logs a warning with the hierarchy path of referenceForDebug; an empty entry does
        /// not log.
        /// </summary>
        public static string GetTranslation(int textId, Languages translatedLanguage, GameObject referenceForDebug)
        {
            if (!LocalizationDictionary.ContainsKey(textId) || !LocalizationDictionary[textId].ContainsKey(translatedLanguage))
            {
                if (Application.isEditor || Debug.isDebugBuild)
                    Debug.LogWarning(DEBUG_TAG + GetGameObjectPath(referenceForDebug.transform) + " n'as pas pu être traduit en " + translatedLanguage);
                return "miss <" + textId + ">";
            }
            if (string.IsNullOrEmpty(LocalizationDictionary[textId][translatedLanguage]))
                return "no trad <" + textId + ">";

            return (SetIconText(SetColorText(LocalizationDictionary[textId][translatedLanguage])));
        }

        #region utility
        /// <summary>
        /// Walks up to the root and prepends each parent's name, so Label under Panel under Canvas
        /// gives "Canvas/Panel/Label".
        /// </summary>
        private static string GetGameObjectPath(Transform transform)
        {
            string path = transform.name;
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path;
        }
        #endregion

        /// <summary>
        /// Resources.FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only
        /// objects in open scenes.
        /// </summary>
        public static Text[] FindObjectsOfTypeText()
        {
            return Resources.FindObjectsOfTypeAll(typeof(Text)) as Text[];
        }

        public static TextMeshProUGUI[] FindObjectsOfTypeTextMeshProUGUI()
        {
            return Resources.FindObjectsOfTypeAll(typeof(TextMeshProUGUI)) as TextMeshProUGUI[];
        }

        public static TextMeshPro[] FindObjectsOfTypeTextMeshPro()
        {
            return Resources.FindObjectsOfTypeAll(typeof(TextMeshPro)) as TextMeshPro[];
        }
    }
}
