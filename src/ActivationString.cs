/*
 * Drives a set of linked level blocks from one trigger. Each call to OnActivation fires a one-time
 * event. It then acts on every LinkedBlock, either enabling or disabling its BehaviourBricks
 * component or showing or hiding its GameObject. When m_delayTimer is zero or more, the change is
 * temporary: a coroutine applies it, waits m_delayTimer seconds of frame time, then reverts it. A
 * negative delay makes the change permanent. Entering the room undoes every action and clears the
 * one-time flag unless dontReset is set, so the string can be fired again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.brirorex.spear;
using UnityEngine.Events;

[System.Serializable]
public enum E_Callback{None,Activate,Deactivate,Appear,Disapear}

[System.Serializable]
public class LinkedBlock
{
    public Transform m_Target;
    public E_Callback m_ActionToPerform;
}

public class ActivationString : BehaviourBricks
{
    [Header("ActivationString")]
    [SerializeField] private List<LinkedBlock> m_blocksToActivate;
    [SerializeField] private float m_delayTimer;
    [SerializeField] private Transform m_visualToActivate;
    [SerializeField] private UnityEvent OnActivate;
    [SerializeField] private UnityEvent OnDeactivate;
    [SerializeField] private UnityEvent OnAppear;
    [SerializeField] private UnityEvent OnDisapear;
    [SerializeField] private UnityEvent OnReset;
    [SerializeField] private nAudio.SoundObjectEmitter BlinkSound;
    [SerializeField] private UnityEvent OnActivationEvent;

    /// <summary>
    /// Guards OnActivationEvent so it fires only on the first OnActivation after a reset. The block
    /// actions themselves run on every call.
    /// </summary>
    private bool activation = false;

    /// <summary>
    /// When true, OnEnterRoom returns early, so the flag, the Interactable and the linked blocks
    /// all keep their current state.
    /// </summary>
    [SerializeField] private bool dontReset = false;

    /// <summary>
    /// Clears the one-time flag and re-enables this component, without touching the linked blocks.
    /// </summary>
    public void ForceResetActivationString()
    {
        activation = false;
        this.enabled = true;
    }

    private void Start()
    {
        // Subscribes to the room's enter, leave, clip and unclip events through BehaviourBricks.
        base.Start();
    }

    public void OnActivation()
    {
        if(!activation)
        {
            activation = true;
            OnActivationEvent.Invoke();
        }
        foreach(LinkedBlock block in m_blocksToActivate)
        {
            switch (block.m_ActionToPerform)
            {
                case E_Callback.Activate:
                    ActivateLDBlock(block.m_Target);
                    break;
                case E_Callback.Deactivate:
                    DeactivateLDBlock(block.m_Target);
                    break;
                case E_Callback.Appear:
                    AppearLDBlock(block.m_Target);
                    break;
                case E_Callback.Disapear:
                    DisapearLDBlock(block.m_Target);
                    break;
            }
        }
    }

    private void ActivateLDBlock(Transform block)
    {
        if(OnActivate != null)
            OnActivate.Invoke();

        // A delay of 0 or more makes the activation temporary. For example, with 2 the block is
        // enabled now and disabled about 2 seconds later. Any negative value enables it for good.
        if(m_delayTimer >= 0)
        {
            StartCoroutine(C_TimerBeforeDeactivation(block));
        }
        else
        {
            Activation(block);
        }
    }

    private void DeactivateLDBlock(Transform block)
    {
        if(OnDeactivate != null)
            OnDeactivate.Invoke();

        if(m_delayTimer >= 0)
        {
            StartCoroutine(C_TimerBeforeActivation(block));
        }
        else
        {
            Deactivation(block);
        }
    }

    private void AppearLDBlock(Transform block)
    {
        if(OnAppear != null)
            OnAppear.Invoke();

        if(m_delayTimer >= 0)
        {
            StartCoroutine(C_TimerBeforeDisaparition(block));
        }
        else
        {
            Apparition(block);
        }
    }

    private void DisapearLDBlock(Transform block)
    {
        if(OnDisapear != null)
            OnDisapear.Invoke();

        if(m_delayTimer >= 0)
        {
            StartCoroutine(C_TimerBeforeApparition(block));
        }
        else
        {
            Disaparition(block);
        }
    }

    //Variateurs d'appels et de temps d'attente
    IEnumerator C_TimerBeforeDisaparition(Transform block)
    {
        // BlinkSound plays only around the timed appear and disappear cases, and stops once the
        // block is restored.
        if(BlinkSound)
        {
            BlinkSound.Play(this.transform);
        }
        float elapsedTime = 0.0f;
        Apparition(block);

        // Counts frame time, and each yield resumes on the next frame. With m_delayTimer at 0 the
        // loop body never runs, and the block reverts within this same call.
        while (elapsedTime < m_delayTimer)
        {
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        Disaparition(block);
        if(BlinkSound)
        {
            BlinkSound.Stop();
        }
    }

    private void Disaparition(Transform block)
    {
        block.gameObject.SetActive(false);
    }

    IEnumerator C_TimerBeforeApparition(Transform block)
    {
        if(BlinkSound)
        {
            BlinkSound.Play(this.transform);
        }
        float elapsedTime = 0.0f;
        Disaparition(block);

        while (elapsedTime < m_delayTimer)
        {
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        Apparition(block);
        if(BlinkSound)
        {
            BlinkSound.Stop();
        }
    }

    private void Apparition(Transform block)
    {
        block.gameObject.SetActive(true);
    }

    IEnumerator C_TimerBeforeDeactivation(Transform block)
    {
        float elapsedTime = 0.0f;
        Activation(block);

        while (elapsedTime < m_delayTimer)
        {
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        Deactivation(block);
    }

    private void Deactivation(Transform block)
    {
        // The target must carry a BehaviourBricks component. Only that component is toggled; the
        // GameObject stays active.
        block.GetComponent<BehaviourBricks>().enabled = false;
    }

    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();

        if(dontReset)
            return;

        activation = false;

        // Re-arms the Interactable on this GameObject so the string can be triggered again.
        GetComponent<Interactable>().enabled = true;

        // Applies the inverse of each action, returning every linked block to its state before
        // activation. Activate targets end disabled and Appear targets end hidden.
        foreach(LinkedBlock block in m_blocksToActivate)
        {
            switch (block.m_ActionToPerform)
            {
                case E_Callback.Activate:
                    Deactivation(block.m_Target);
                    break;
                case E_Callback.Deactivate:
                    Activation(block.m_Target);
                    break;
                case E_Callback.Appear:
                    Disaparition(block.m_Target);
                    break;
                case E_Callback.Disapear:
                    Apparition(block.m_Target);
                    break;
            }
        }

        OnReset?.Invoke();
    }

    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();
    }

    IEnumerator C_TimerBeforeActivation(Transform block)
    {
        float elapsedTime = 0.0f;
        Deactivation(block);
        while (elapsedTime < m_delayTimer)
        {
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        Activation(block);
    }

    private void Activation(Transform block)
    {
        block.GetComponent<BehaviourBricks>().enabled = true;
    }
}
