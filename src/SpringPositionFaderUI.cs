/*
 * Moves a RectTransform's local position between its starting point and m_endPosition in four
 * phases driven from FixedUpdate: forward move, wait, reverse move, wait, all after a first delay.
 * m_index picks each phase's duration from m_durations and its event from m_events. SwitchMode
 * swaps the endpoints before the reverse move, and EndPattern swaps them back, then stops or loops
 * depending on m_playMode. Ratio sends out progress along the start to end path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class SpringPositionFaderUI : MonoBehaviour
{
    public enum PlayMode
    {
        Once,
        Several
    }
    [Serializable]
    public class FloatEvent : UnityEvent<float> { };

    /// <summary>
    /// Filled in Awake, so changing the duration fields later has no effect.
    /// </summary>
    private List<float> m_durations = new();
    [SerializeField]
    private List<EndAction> m_events = new(4) { new EndAction(), new EndAction(), new EndAction(), new EndAction() };
    private int m_index = 0;
    [SerializeField]
    private Vector3 m_endPosition;
    private Vector3 m_startPosition;

    [Header("Duration Delayer")]
    [SerializeField]
    private float m_durationDelayer = 0;
    [Header("Duration Mode")]
    [SerializeField]
    private float m_durationForward = 0;
    [SerializeField]
    private float m_durationReverse = 0;
    [Header("Duration Wait Between Mode")]
    [SerializeField]
    private float m_durationWaitAfterForward = 0;
    [SerializeField]
    private float m_durationWaitAfterReverse = 0;
    [SerializeField]
    private AnimationCurve m_curve;

    private float m_elapsedTime = 0;
    private float m_ratio = 0;
    public float Ratio
    {
        get { return m_ratio; }
        private set
        {
            m_ratio = value;
            OnRatioEvolve.Invoke(value);
        }
    }
    private float m_duration = 0;
    private bool m_isWaiting = false;
    [SerializeField]
    private int inversor = 0;

    [SerializeField] private PlayMode m_playMode;

    private Action m_doAction;

    [SerializeField] protected RectTransform rectTransform;

    [SerializeField]
    private FloatEvent OnRatioEvolve = new FloatEvent();

    private void Awake()
    {
        // Taken once here, so a later enable starts from this spot as long as the cycle has
        // finished.
        m_startPosition = rectTransform.localPosition;

        m_durations.Add(m_durationForward);
        m_durations.Add(m_durationWaitAfterForward);
        m_durations.Add(m_durationReverse);
        m_durations.Add(m_durationWaitAfterReverse);
    }

    private void SwitchMode()
    {
        // The first call after the delay moves from -1 to 0, which starts the forward move.
        m_index++;

        if (m_index == 0)
        {
            inversor = 0;
        }
        else if (m_index == 2)
        {
            inversor = 1;

            // The reverse move goes from the current position back to the original start.
            m_endPosition = m_startPosition;
            m_startPosition = rectTransform.localPosition;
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
        // After the last wait the index is 4, which equals the count, so the cycle finishes.
        if (m_index == m_durations.Count)
        {
            EndPattern();
            return;
        }

        // Fires the event of the phase being entered, which is the moment the previous phase ends.
        m_events[m_index].m_event?.Invoke();

        m_duration = m_durations[m_index];
    }

    private void OnEnable()
    {
        // -1 with m_isWaiting set makes the delay act as a wait phase before phase 0.
        m_index = -1;

        m_elapsedTime = 0;
        m_isWaiting = true;

        m_duration = m_durationDelayer;
    }

    private void FixedUpdate()
    {
        // Checked before the timer moves, so a zero duration switches on the next step. Example: a
        // 0.5 forward move with a 0.02 fixed step takes about 25 steps.
        if (m_elapsedTime >= m_duration)
        {
            SwitchMode();
            return;
        }

        m_elapsedTime += Time.fixedDeltaTime;

        if (m_isWaiting)
            return;

        m_ratio = m_elapsedTime / m_duration;
        rectTransform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_curve.Evaluate(m_ratio));
        // Example: halfway through the reverse move with a curve value of 0.3, Ratio is 0.7.
        Ratio = Math.Abs(inversor - m_curve.Evaluate(m_ratio));
    }

    private void EndPattern()
    {
        m_index = -1;
        // Swaps back so the endpoints are again the original start and end, letting the next cycle
        // or enable move forward.
        m_endPosition = m_startPosition;
        m_startPosition = rectTransform.localPosition;

        if (m_playMode == PlayMode.Once)
        {
            enabled = false;
            return;
        }

        // Looping goes straight into phase 0 with no delay.
        SwitchMode();
    }

    private void OnValidate()
    {
        m_events[0].m_name = "OnEnd Forward Mode";
        m_events[1].m_name = "OnEnd AfterForward Mode";
        m_events[2].m_name = "OnEnd Reverse Mode";
        m_events[3].m_name = "OnEnd AfterReverse Mode";

        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();
    }
}
