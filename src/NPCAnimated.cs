/*
 * Shows an NPC whose sprite and animator state are chosen by TypeNPC. In the editor, the sprite
 * comes from the first matching settings entry; at runtime, the animator bool named after the type
 * is set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NPCSettings
{
    public TypeNPC m_type;

    public Sprite m_sprite;
}

public class NPCAnimated : MonoBehaviour
{
    [SerializeField]
    TypeNPC m_typeNPC;

    [SerializeField]
    Animator m_animator;

    [SerializeField]
    SpriteRenderer m_spriteRendere;

    string currentState;

    [SerializeField]
    List<NPCSettings> m_listSettings;

    /// <summary>
    /// Editor hook; with no matching entry the sprite is left unchanged.
    /// </summary>
    private void OnValidate()
    {
        for (int i = 0; i < m_listSettings.Count; i++)
        {
            if (m_typeNPC == m_listSettings[i].m_type)
            {
                m_spriteRendere.sprite = m_listSettings[i].m_sprite;
                return;
            }
        }
    }

    private void OnEnable()
    {
        // The enum name doubles as the animator parameter name.
        m_animator.SetBool(m_typeNPC.ToString(), true);
        currentState = m_typeNPC.ToString();
    }

    /// <summary>
    /// Clears the previous state's bool before setting the new one, so through this method only one
    /// state bool stays set.
    /// </summary>
    public void SetBool(string typeNPC)
    {
        m_animator.SetBool(currentState, false);
        m_animator.SetBool(typeNPC, true);

        currentState = typeNPC;
    }
}
