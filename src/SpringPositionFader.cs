/*
 * Plays a move-and-return pattern on this object's local position, stepped in FixedUpdate: an
 * initial delay, a forward move to m_endPosition, a wait, a reverse move back, and a second wait.
 * SwitchMode advances m_index through the four phases and raises the matching m_events entry as
 * each phase begins. EndPattern swaps the endpoints back and either disables the component or, in
 * Several mode, starts the forward phase again without the delay. ResetFader restores the saved
 * positions and state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
[Serializable]
public class EndAction
{
    public string m_name;
    public UnityEvent m_event;
}
public class SpringPositionFader : Faders
{
    [Serializable]
    public class FloatEvent : UnityEvent<float> { }

    List<float> m_durations = new List<float>();
    public enum PlayMode { Once, Several };
    /// <summary>
    /// Needs at least four entries, one per phase, since SwitchMode and OnValidate index 0 to 3.
    /// </summary>
    [SerializeField] List<EndAction> m_events = new List<EndAction>(4) { new EndAction(), new EndAction(), new EndAction(), new EndAction() };
    [SerializeField] int m_index;

    [SerializeField] Vector3 m_endPosition;
    Vector3 m_startPosition;
    Vector3 m_startPositionSaved;
    Vector3 m_endPositionSaved;
    [Header("Duration Delayer")]
    [SerializeField] float m_durationDelayer;

    [Header("Duration Mode")]
    [SerializeField] float m_durationForward;
    [SerializeField] float m_durationReverse;
    [Header("Duration Wait Between Mode")]
    [SerializeField] float m_durationWaitAfterForward;
    [SerializeField] float m_durationWaitAfterReverse;

    [SerializeField] AnimationCurve m_curve;

    float m_elapsedTime;
    float m_ratio;
    public float Ratio
    {
        get { return m_ratio; }
        private set
        {
            m_ratio = value;
            OnRatioEvolve.Invoke(value);
        }
    }

    float m_duration;
    bool m_isWaiting;

    /// <summary>
    /// 0 during the forward move and 1 during the reverse, so the reported Ratio runs from 0 to 1
    /// and then from 1 back to 0.
    /// </summary>
    [SerializeField] int inversor;

    [SerializeField] PlayMode m_playMode;
    [SerializeField] FloatEvent OnRatioEvolve = new FloatEvent();
    protected void Awake()
    {
        m_startPosition = m_startPositionSaved = transform.localPosition;
        m_endPositionSaved = m_endPosition;

        // Phase durations are copied only here, so later edits to the duration fields do not
        // affect a running component.
        m_durations.Add(m_durationForward);
        m_durations.Add(m_durationWaitAfterForward);
        m_durations.Add(m_durationReverse);
        m_durations.Add(m_durationWaitAfterReverse);
    }

    public override void ResetFader()
    {
        base.ResetFader();
        transform.localPosition = m_startPositionSaved;
        m_startPosition = m_startPositionSaved;
        m_endPosition = m_endPositionSaved;
        m_index = -1;
        m_elapsedTime = 0;
        m_isWaiting = false;
        m_duration = m_durationDelayer;
        inversor = 0;
        m_ratio = 0;
    }

    private void SwitchMode()
    {
        m_index++;
        if (m_index == 0)
        {
            inversor = 0;
        }
        else if (m_index == 2)
        {
            // Reverse swaps the endpoints, running from the current position back to the original
            // start.
            inversor = 1;
            m_endPosition = m_startPosition;
            m_startPosition = transform.localPosition;
        }

        if (m_index == 1 || m_index == 3)
        {
            m_isWaiting = true;
        }
        else
        {
            m_isWaiting = false;
        }

        m_elapsedTime = 0;
        // Index 4 means all phases have run, so the event list is not read for it.
        if (m_index == m_durations.Count)
        {
            EndPattern();
        }
        else
        {
            m_events[m_index].m_event?.Invoke();
            m_duration = m_durations[m_index];
        }
    }

    private void OnEnable()
    {
        m_index = -1;
        m_elapsedTime = 0;
        // Index -1 is the delay phase: waiting, with m_durationDelayer as its length.
        m_isWaiting = true;
        m_ratio = 0;
        m_duration = m_durationDelayer;
    }

    private void FixedUpdate()
    {
        // A phase change uses up its step without moving.
        if (m_elapsedTime >= m_duration)
        {
            SwitchMode();
            return;
        }
        else
        {
            m_elapsedTime += Time.fixedDeltaTime;
        }

        if (m_isWaiting) return;


        m_ratio = m_elapsedTime / m_duration;
        transform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_curve.Evaluate(m_ratio));
        // On the reverse phase with a curve value of 0.25, Ratio is |1 − 0.25| = 0.75.
        Ratio = Math.Abs(inversor - m_curve.Evaluate(m_ratio));


    }

    private void EndPattern()
    {
        m_index = -1;
        // Swapping again restores the forward orientation, with start at the original position and
        // end at the far point.
        m_endPosition = m_startPosition;
        m_startPosition = transform.localPosition;
        if (m_playMode == PlayMode.Once)
        {
            this.enabled = false;
        }
        else
        {
            SwitchMode();
        }
    }

    private void OnValidate()
    {
        m_events[0].m_name = "OnEnd Forward Mode";
        m_events[1].m_name = "OnEnd AfterForward Mode";
        m_events[2].m_name = "OnEnd Reverse Mode";
        m_events[3].m_name = "OnEnd AfterReverse Mode";
    }
}
