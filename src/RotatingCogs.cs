/*
 * A rotating cog whose sprite, sound prefab and trigger radius are filled in the editor from the
 * CogManager's data for its type and variant. At runtime it behaves like its base RotationElement;
 * these settings change only when OnValidate runs.
 */
using UnityEngine;
using System.Collections.Generic;
using nAudio;

public class RotatingCogs : RotationElement
{
    [Header("Cog Visuel")]
    [SerializeField]
    E_CogType m_cogType = E_CogType.Cog1;

    [SerializeField]
    E_CogVariant m_cogVariante = E_CogVariant.Standard;

    [SerializeField]
    bool deadlycogs;
    
    [SerializeField]
    public CircleCollider2D m_circleCollider2D;

    [SerializeField]
    bool actived = true;

    protected override void OnValidate()
    {
        // The base call fills m_spriteRenderer if it is empty, which the sprite assignment at the
        // end relies on.
        base.OnValidate();
        Sprite sprite = null;
        List<CogTypeData> cogData = null;

        // Looks up the manager by object name; without that object, or without a CogManager on it,
        // nothing is changed.
        GameObject foundGameObject = GameObject.Find("CogManager");

        if (foundGameObject)
        {
            CogManager cogManager = foundGameObject.GetComponent<CogManager>();
            if (cogManager)
            {
                cogData = cogManager.m_data;
            }
        }

        if (cogData != null)
        {
            for (int i = 0; i < cogData.Count; i++)
            {
                if (m_cogType == cogData[i].CogType)
                {
                    // Deadly cogs keep their own sound prefab and collider radius; only the sprite
                    // is taken from the data.
                    if (soundObjectEmitter && !deadlycogs)
                        soundObjectEmitter.Prefab = cogData[i].SoundObject;

                    if (m_circleCollider2D && !deadlycogs)
                        m_circleCollider2D.radius = cogData[i].TriggerSize;

                    for (int j = 0; j < cogData[i].CogTypeDatas.Count; j++)
                    {
                        if (m_cogVariante == cogData[i].CogTypeDatas[j].Variante)
                        {
                            sprite = cogData[i].CogTypeDatas[j].Sprite;
                            break;
                        }
                    }

                    break;
                }
            }
        }

        // Assigned only when a matching type and variant were found; otherwise the current sprite
        // stays.
        if (sprite)
            m_spriteRenderer.sprite = sprite;
    }

    [SerializeField]
    public SoundObjectEmitter soundObjectEmitter;
}
