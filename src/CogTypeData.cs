/*
 * Describes one cog type as an asset: its E_CogType, a SoundObject, a trigger size and a list that
 * pairs each cog variant with a sprite.
 */
using System.Collections.Generic;
using nAudio;
using UnityEngine;

[CreateAssetMenu(fileName = "CogTypeData", menuName = "Visuals/Cogs/CogType", order = 1)]
public class CogTypeData : ScriptableObject
{
    [SerializeField] private E_CogType m_cogType = E_CogType.Cog1; public E_CogType CogType { get { return m_cogType; } }
    [SerializeField] private SoundObject m_soundObject; public SoundObject SoundObject { get { return m_soundObject; } }
    /// <summary>
    /// Defaults to 4 on a new asset.
    /// </summary>
    [SerializeField] private float m_triggerSize = 4; public float TriggerSize { get { return m_triggerSize; } }
    [SerializeField] private List<CogTypeDataSprite> m_cogTypeDatas; public List<CogTypeDataSprite> CogTypeDatas { get { return m_cogTypeDatas; } }
}
/// <summary>
/// Serializable, so each variant and sprite pair can be edited inline in the list of CogTypeData.
/// </summary>
[System.Serializable]
public class CogTypeDataSprite
{
    [SerializeField] private E_CogVariant m_variante; public E_CogVariant Variante { get { return m_variante; } }
    [SerializeField] private Sprite m_sprite; public Sprite Sprite { get { return m_sprite; } }
}
