/*
 * Resets a level in a fixed order: inspector listeners first, then static NPC subscribers, shadow
 * triggers and every Interactable under this object, with static sprite-sheet reader subscribers
 * last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class LevelResetter : MonoBehaviour
{
    [SerializeField]
    public UnityEvent OnResetElement_UnityEvent;

    [SerializeField]
    public List<Interactable> m_listShadowTriggersToReset;
    [SerializeField]
    public Interactable[] m_listAllIneractableToReset;

    public static event Action OnResetSpriteSheetReader;
    public static event Action OnResetNPC;

    public void ResetElement()
    {
        OnResetElement_UnityEvent?.Invoke();
        OnResetNPC?.Invoke();
        ResetShadowTrigger();
        ResetAllInteractable();

        OnResetSpriteSheetReader?.Invoke();
    }

    private void ResetShadowTrigger()
    {
        // Disabling every shadow trigger the RoomManager tracks comes first, so only the triggers
        // in this level's own list are reset afterwards.
        for (int i = 0; i < RoomManager.Instance.m_listShadowTriggers.Count; i++)
        {
            RoomManager.Instance.m_listShadowTriggers[i].enabled = false;
        }
        for (int i = 0; i < m_listShadowTriggersToReset.Count; i++)
        {
            m_listShadowTriggersToReset[i].ResetInteractable();
        }
    }

    void ResetAllInteractable()
    {
        for (int i = 0; i < m_listAllIneractableToReset.Length; i++)
        {
            m_listAllIneractableToReset[i].ResetInteractable();
        }
    }

    private void OnValidate()
    {
        // GetComponentsInChildren also includes an Interactable on this object itself, and the
        // array is rebuilt whenever the inspector changes.
        m_listAllIneractableToReset = transform.GetComponentsInChildren<Interactable>();
    }
}
