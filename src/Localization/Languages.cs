/*
 * Language set whose int values 0 to 3 are stored in PlayerPrefs by Localization_Setting and
 * matched against XML element names by Localization_ParseXML.
 */
using UnityEngine;

namespace Localization
{
	public enum Languages { English, French, Spanish, Unknown }
}
