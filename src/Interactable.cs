/*
 * A trigger area for the player that uses a per-frame step in doAction to wait for an interaction.
 * Entering fires the enter events and switches to the interaction step. That step polls the
 * Rewired button of player 0; with m_byPassActivation set, it instead waits for the player
 * character's OnPlayViolin event to set m_canActive. E_TriggerEnterOptions decides whether entry
 * can happen again, and E_InteractOptions decides whether interaction can repeat or disables the
 * component. Leaving while m_interacted is false returns to idle and drops the violin
 * subscription.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Rewired;

[RequireComponent(typeof(BoxCollider2D))]
public class Interactable : MonoBehaviour
{
    private Player m_player;

    [SerializeField]
    private string m_tagPlayer = "Player";

    [ActionIdProperty(typeof(RewiredConsts.Action))]
    public int m_InteractionButton;

    [SerializeField]
    private UnityEvent OnInteractCallback;

    [SerializeField]
    public UnityEvent OnTriggerEnterCallback;

    [SerializeField]
    public ColliderEvent OnTriggerEnterCallbackCollider;

    [SerializeField]
    public UnityEvent OnTriggerExitCallback;

    [SerializeField]
    private UnityEvent OnTriggerStayCallback;

    [SerializeField]
    private UnityEvent OnDisableEvent;


    [SerializeField]
    private bool m_canActive = true;

    [SerializeField]
    private bool m_triggerWhenDisable = true;

    [SerializeField]
    public InteractOptions E_InteractOptions;

    [SerializeField]
    private InteractOptions E_TriggerEnterOptions;

    private void Start()
    {
        m_player = ReInput.players.GetPlayer(0);

        // start the trigger enter callback
        SetModeVoid();
    }

    public Action doAction;
    void SetModeVoid()
    {
        doAction = DoActionVoid;
    }
    void DoActionVoid() { }

    /// <summary>
    /// Guards both trigger entry and interaction. It is set on entry and cleared only by the
    /// Several options or by ResetInteractable.
    /// </summary>
    bool m_interacted=false;


    private void SetModeInteraction(Collider2D collider2D = null)
    {
        if(collider2D)
        OnTriggerEnterCallbackCollider.Invoke(collider2D);

        OnTriggerEnterCallback.Invoke();

        doAction = DoActionInteraction;
    }
    /// <summary>
    /// trigger interaction with the player
    /// </summary>
    void DoActionInteraction()
    {
        // Without the bypass, m_canActive is overwritten every frame with whether the button went
        // down that frame, so its serialized starting value has no effect here.
        if (!m_byPassActivation)
        {
            m_canActive = m_player.GetButtonDown(m_InteractionButton);
        }
        
        // Entry with the Once option switches to the idle step, so interaction polling only
        // follows entry with the Several option.
        if (m_canActive && !m_interacted)
        {
            m_interacted = true;
            OnInteractCallback.Invoke();
            if (m_byPassActivation)
                UnSubscribeViolin();

            switch (E_InteractOptions)
            {
                case InteractOptions.Once:

                    enabled = false;
                    SetModeVoid();

                    break;

                case InteractOptions.Several:

                    m_interacted = false;
                    doAction = DoActionInteraction;

                    break;

                default:
                    Debug.LogError("No option selected");

                    break;
            }

        }
    }


    [SerializeField]
    bool m_byPassActivation;

    private void SubscribeViolin()
    {
        GameManager.Instance.Player.OnPlayViolin += SetActivation;
    }

    private void UnSubscribeViolin()
    {
        UnSetActivation();
        GameManager.Instance.Player.OnPlayViolin -= SetActivation;
    }

    private void SetActivation()
    {
        m_canActive = true;
    }
    private void UnSetActivation()
    {
        m_canActive = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // With m_triggerWhenDisable false, a disabled component ignores entries. Otherwise Unity
        // still delivers trigger messages to a disabled behaviour, and entry runs anyway.
        if (m_triggerWhenDisable == false && isActiveAndEnabled == false)
        {
            return;
        }

        if (collision.tag == m_tagPlayer && !m_interacted)
        {
            if (m_byPassActivation)
            {
                SubscribeViolin();
            }

            m_interacted = true;
            SetModeInteraction(collision);

            switch (E_TriggerEnterOptions)
            {
                case InteractOptions.Once:

                    enabled = false;
                    SetModeVoid();
                    if (m_byPassActivation)
                        UnSubscribeViolin();

                    break;

                case InteractOptions.Several:

                    m_interacted = false;
                    doAction = DoActionInteraction;

                    break;

                default:
                    Debug.LogError("No option selected");

                    break;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == m_tagPlayer && !m_interacted)
        {
            OnTriggerExitCallback.Invoke();

            SetModeVoid();
            // This also runs when there is no bypass. Removing a handler that was never added to a
            // C# event has no effect, and m_canActive is set to false either way.
            UnSubscribeViolin();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == m_tagPlayer && !m_interacted)
        {
            OnTriggerStayCallback.Invoke();
        }
    }


    public void ResetInteractable()
    {
        m_interacted = false;
        GetComponent<BoxCollider2D>().enabled = true;
        enabled = true;
    }

    /// <summary>
    /// Re-enabling resets the guard and the collider, so an interactable that disabled itself
    /// through Once can be used again after being enabled.
    /// </summary>
    private void OnEnable()
    {
        ResetInteractable();
    }
    private void OnDisable()
    {
        OnDisableEvent.Invoke();
    }

    /// <summary>
    /// update choose the function when the player act with the interractable
    /// </summary>
    void Update()
    {
        doAction();
    }
}

[Serializable]
public class ColliderEvent : UnityEvent<Collider2D>
{
}
