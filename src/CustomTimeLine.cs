/*
 * Plays a list of steps built in the Inspector, each firing its UnityEvent after its own delay,
 * and then fires OnEndTimeLine. Update calls whichever delegate is current: an idle one, or one
 * that advances time on the current step. Starting a run sets the game-wide cinematic and
 * custom-timeline flags, and entering the idle state clears both, so those flags follow the
 * timeline.
 */
using UnityEngine;
using UnityEngine.Events;
using com.brirorex.spear;
using nAudio;
using System;
using System.Collections.Generic;
using UnityExtensions;

[Serializable]
public class State
{
    /// <summary>
    /// The delay is counted from when the previous step fired, not from the start of the timeline.
    /// </summary>
    public float m_delayBetweenEvent;
    public UnityEvent m_uEvent;
}

public class CustomTimeLine : MonoBehaviour
{
    [SerializeField]
    [ReorderableList]
    private List<State> m_customTimeline;
    public UnityEvent OnEndTimeLine;

    private int m_indexState;
    private State m_currentState;
    private float m_elapsedTime;
    private Action m_doAction;
    public bool playOnAwake;

    void Start()
    {
        // Without playOnAwake, the idle delegate is installed so Update has something to call, and
        // the game's cinematic flag is cleared at Start.
        if (!playOnAwake)
        {
            SetActionWait();
            return;
        }
        SetActionTimeLine();       
    }

    private void SetCinematique()
    {
        m_elapsedTime = 0f;
    }

    private void NextState()
    {
        // The index runs one ahead of the current step, so equality means the last step has
        // already fired. An empty list ends at once when started.
        if (m_indexState == m_customTimeline.Count)
        {
            OnEndTimeLine?.Invoke();
            SetActionWait();
            return;
        }

        m_elapsedTime = 0f;

        m_currentState = m_customTimeline[m_indexState];
        m_indexState++;
    }

    public void SetActionWait()
    {
        GameManager.Instance.isCustomTimeLineActive = false;
        GameManager.Instance.UnSetInCinematic();
        m_doAction = DoActionWait;
    }

    public void DoActionWait()
    {

    }

    /// <summary>
    /// The context menu entry lets a run be started from the Inspector; calling it again restarts
    /// from the first step.
    /// </summary>
    [ContextMenu("SetActionTime")]
    public void SetActionTimeLine()
    {
        GameManager.Instance.SetInCinematic();
        GameManager.Instance.isCustomTimeLineActive = true;
        m_elapsedTime = 0f;
        m_indexState = 0;
        m_doAction = DoActionTimeLine;

        NextState();
    }


    public void DoActionTimeLine()
    {
        m_elapsedTime += Time.deltaTime;

        // At most one step fires per frame. Example: delays 1, 0, 0.5 fire at about 1 s, on the
        // next frame, and then about 0.5 s later.
        if (m_elapsedTime >= m_currentState.m_delayBetweenEvent)
        {
            m_currentState.m_uEvent?.Invoke();
            NextState();
        }
    }

    private void Update()
    {
        m_doAction();
    }
}
