/*
 * Slides this object's local position from where it sat in Awake to m_endPosition over m_duration,
 * stepping in FixedUpdate after an optional delay, and disables itself when done. Enabling
 * restarts the move, while ResetFader snaps the object back and disables it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PositionFader : Faders
{
    [System.Serializable]
    public class FloatEvent : UnityEvent<float> { }

    [SerializeField] protected float m_duration = 1f;
    [SerializeField] protected Vector3 m_endPosition;
    public Vector3 m_startPosition;

    [Header("Duration Delayer")]
    [SerializeField] float m_durationDelayer;
    bool m_waitForDelay;

    [SerializeField] protected AnimationCurve m_curve;

    protected float m_elapsedTime;
    protected float m_ratio;
    [SerializeField] protected FloatEvent OnRatioEvolve = new FloatEvent();
    [SerializeField] protected UnityEvent OnStartMovement;
    [SerializeField] protected UnityEvent OnEndMovement;

    public float Ratio
    {
        get { return m_ratio; }
        protected set
        {
            m_ratio = value;
            OnRatioEvolve.Invoke(value);
        }
    }

    protected virtual void Awake()
    {
        m_startPosition = transform.localPosition;
    }

    protected virtual void OnEnable()
    {
        m_elapsedTime = 0;
        if (OnStartMovement != null) OnStartMovement.Invoke();
        // Only a positive delay is waited out; elapsed time is then zeroed so the move still takes
        // the full duration.
        if (m_durationDelayer > 0) m_waitForDelay = true;
    }

    public override void ResetFader()
    {
        base.ResetFader();
        transform.localPosition = m_startPosition;
    }

    protected virtual void MoveElement()
    {
        // The end test reads m_ratio after Ratio has stored the curve output, so the move ends
        // when the curve value reaches 1; with duration 2 and a linear 0 to 1 curve, it ends on
        // the step where elapsed reaches 2.
        m_ratio = m_elapsedTime / m_duration;
        transform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_curve.Evaluate(m_ratio));
        Ratio = m_curve.Evaluate(m_ratio);
        m_elapsedTime += Time.deltaTime;
        if (m_ratio >= 1)
            EndMovement();
    }

    protected virtual void EndMovement()
    {
        if (OnEndMovement != null) OnEndMovement.Invoke();
        this.enabled = false;
    }

    protected virtual void FixedUpdate()
    {
        if (m_waitForDelay)
        {
            m_elapsedTime += Time.fixedDeltaTime;
            if (m_elapsedTime > m_durationDelayer)
            {
                m_waitForDelay = false;
                m_elapsedTime = 0;
            }
        }
        else
        {
            MoveElement();
        }
    }
}
