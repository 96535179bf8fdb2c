/*
 * Reads and writes the localization table as XML. The root element LocalizationData holds a
 * version element and one element per text id, named "id" plus the number, whose children are
 * named after Languages members. Loading reads the text asset LocalizationData through
 * Resources.Load, falls back to an empty root when parsing fails, fills a new dictionary and
 * passes the version on to Localization_Setting. Saving rebuilds the document from a dictionary
 * and writes it under Application.dataPath/Localization/Resources, creating that folder if needed.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Localization.Tools
{
    public static class Localization_ParseXML
    {
        /// <summary>
        /// Full path of LocalizationData.xml in the Resources subfolder; reading this property
        /// creates the folder if it is missing.
        /// </summary>
        public static string XML_FilePath { get { return Build_XML_Path(XML_FILE_NAME, "Resources"); } }

        private const string XML_FILE_NAME = "LocalizationData";
        private const string FOLDER_LOCALIZATION = "Localization";
        private const string VERSION = "version";
        private const string emptyLocalization = "<LocalizationData></LocalizationData>";

        /// <summary>
        /// Builds dataPath/Localization/subFolder/name plus extension and creates the directory
        /// first if needed, so the default arguments with "LocalizationData" end in
        /// Localization/Resources/LocalizationData.xml.
        /// </summary>
        public static string Build_XML_Path(string name, string subFolder = "Resources", string extension = ".xml")
        {
            var assetsPath = Application.dataPath;
            var localizationDirectory = Path.Combine(assetsPath, FOLDER_LOCALIZATION);
            localizationDirectory = Path.Combine(localizationDirectory, subFolder);
            if (!Directory.Exists(localizationDirectory))
            {
                Debug.LogWarning(Localization_Setting.DEBUG_TAG + localizationDirectory + " n'existe pas ! Le dossier à donc été créer");
                Directory.CreateDirectory(localizationDirectory);
            }
            return Path.Combine(localizationDirectory, name + extension);
        }

        public static string Get_XML_TextFromPath(string filePath)
        {
            // Resources.Load takes the asset name without its extension and returns null when no
            // such asset exists, which yields an empty string here.
            TextAsset textAsset = Resources.Load<TextAsset>(XML_FILE_NAME);
            if (textAsset == null)
            {
                return string.Empty;
            }
            return textAsset.text;
        }


        private static XmlDocument Load_XML_LocalizationDictionary(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver the parser does not fetch external entities or DTDs.
            xmlDoc.XmlResolver = null;
            try
            {
                string xmlText = Get_XML_TextFromPath(filePath);
                Debug.Log(xmlText);
                // LoadXml throws on an empty string, so a missing asset lands in the catch and
                // yields an empty LocalizationData root.
                xmlDoc.LoadXml(xmlText);
            }
            catch { Debug.LogWarning("Creation d'un nouveau fichier de localization!"); xmlDoc.LoadXml(emptyLocalization); }

            return xmlDoc;
        }

        public static Dictionary<int, Dictionary<Languages, string>> LoadDictionary_XML()
        {
            Dictionary<int, Dictionary<Languages, string>> localizationDictionary = new Dictionary<int, Dictionary<Languages, string>>();
            XmlDocument xmlDocument = Load_XML_LocalizationDictionary(XML_FILE_NAME);
            foreach (XmlElement e in xmlDocument.DocumentElement.ChildNodes)
            {
                // The text of the version element's first child is parsed as an int and stored
                // through Localization_Setting.Version, which also writes it to PlayerPrefs.
                if (e.Name == VERSION)
                {
                    Debug.Log("Traduction en version " + e.ChildNodes.Item(0).InnerText);
                    Localization_Setting.Version = int.Parse(e.ChildNodes.Item(0).InnerText);
                    continue;
                }
                // Drops the first two characters of the element name, so "id17" becomes id 17; a
                // repeated id replaces the earlier entry.
                int id = int.Parse(e.Name.Substring(2));
                localizationDictionary[id] = new Dictionary<Languages, string>();
                foreach (XmlElement e2 in e.ChildNodes)
                {
                    // Child names must match a Languages member exactly, such as "French", because
                    // Enum.Parse is case-sensitive here and throws on an unknown name.
                    localizationDictionary[id][(Languages)System.Enum.Parse(typeof(Languages), e2.Name)] = e2.InnerText;
                }
            }
            return localizationDictionary;
        }



        public static void Save_XML_LocalizationDictionary()
        {
            // Saves the cached table, loading it first if needed, to XML_FilePath.
            Save_XML_LocalizationDictionary(XML_FilePath, Localization_Setting.LocalizationDictionary);
        }

        public static void Save_XML_LocalizationDictionary(string path, Dictionary<int, Dictionary<Languages, string>> localizationDictionary)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Starts from the same empty root the loader falls back to, so the output has the
            // shape the loader expects.
            xmlDocument.LoadXml(emptyLocalization);


            // Written as <version>n</version>, with the number as its first child node, which is
            // where the loader reads it.
            XmlNode newNodeVersion = xmlDocument.CreateNode(XmlNodeType.Element, VERSION, string.Empty);
            newNodeVersion.InnerText = Localization_Setting.Version.ToString();
            xmlDocument.DocumentElement.AppendChild(newNodeVersion);
            foreach (KeyValuePair<int, Dictionary<Languages, string>> keyValuePair in localizationDictionary)
            {
                // Each id becomes an element such as <id17> with one child per language, for
                // example <English>text</English>.
                XmlNode newNode = xmlDocument.CreateNode(XmlNodeType.Element, "id" + keyValuePair.Key.ToString(), string.Empty);
                foreach (KeyValuePair<Languages, string> keyValuePair2 in keyValuePair.Value)
                {
                    XmlNode childNode = xmlDocument.CreateNode(XmlNodeType.Element, keyValuePair2.Key.ToString(), string.Empty);
                    childNode.InnerText = keyValuePair2.Value;
                    newNode.AppendChild(childNode);
                }
                xmlDocument.DocumentElement.AppendChild(newNode);
            }
            // Overwrites any existing file at the path.
            xmlDocument.Save(path);
        }
    }
}
