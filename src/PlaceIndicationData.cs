/*
 * Asset holding a place indication's French and English text, created from the asset menu and
 * read-only at runtime.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlaceIndication", menuName = "PlaceIndication", order = 1)]
public class PlaceIndicationData : ScriptableObject
{
    [SerializeField]
    string m_french;
    [SerializeField]
    string m_english;

    public string French { get => m_french; }
    public string English { get => m_english; }
}
