/*
 * Swings an object back and forth around m_Axis as a sine pendulum, relative to its starting local
 * rotation. Each frame, Update works out the new angle. It fires OnMidMovement whenever the swing
 * crosses zero. It fires OnEndMovement once near each peak, where it also sends m_currentVibration
 * to the shared vibration manager. Other code can use the public setters to change the step,
 * target amplitude, vibration data and end-event lock at runtime.
 */
using UnityEngine;
using UnityEngine.Events;

public class Bell : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private float m_speedPendulum;

    [SerializeField]
    private float m_targetAngle;
    [SerializeField]
    private float m_step;

    [SerializeField]
    private Vector3 m_Axis = Vector3.forward;

    #endregion Actions

    #region Serialized Var

    [SerializeField]
    private UnityEvent OnMidMovement;
    [SerializeField]
    private UnityEvent OnEndMovement;

    [SerializeField]
    VibrationData m_currentVibration;

    #endregion Serialized Var
    #region Getter / Setter
    [SerializeField]
    public float Step
    {
        set
        {
            m_step = value;
        }
    }

    [SerializeField]
    public float Angle
    {
        set
        {
            m_targetAngle = value;
        }
    }

    public VibrationData CurrentVibration
    {
        set
        {
            m_currentVibration = value;
        }
    }

    public bool LockEndEvent
    {
        set
        {
            m_lockEndEvent = value;
        }
    }
    #endregion

    #region Private Var

    /// <summary>
    /// Current swing amplitude in degrees. It starts at m_targetAngle and, on each zero crossing,
    /// grows by m_step until it reaches m_targetAngle again.
    /// </summary>
    float angle;
    Quaternion m_startRot;
    float startAngle;
    /// <summary>
    /// Angle applied on the previous frame; Update compares against it before overwriting it.
    /// </summary>
    float actualAngle;

    bool m_lockEndEvent;

    private float m_elapsedTime;
    /// <summary>
    /// Re-armed at each zero crossing and cleared after OnEndMovement fires, so the end event fires
    /// at most once per half swing.
    /// </summary>
    bool m_canPlayAtEnd = true;

    #endregion Private Var

    #region Start Update

    protected virtual void Start()
    {
        m_startRot = transform.localRotation;
        angle = m_targetAngle;
        startAngle = m_targetAngle;
        m_elapsedTime = 0f;
    }

    private void Update()
    {
        m_elapsedTime += Time.deltaTime;
        // Signed angle in degrees for this frame. Example: m_speedPendulum 2, angle 30 and elapsed
        // 0.785 s give sin(1.57)*30 ≈ 30, the positive peak.
        float rate = Mathf.Sin(m_elapsedTime*m_speedPendulum)*angle;
        
        

        // A sign change between last frame's angle and this one marks a crossing of the rest
        // position. Mathf.Sign returns 1 for zero, so the first frame, with actualAngle at 0 and a
        // positive rate, does not count.
        if (Mathf.Sign(rate) != Mathf.Sign(actualAngle))
        {
            angle += angle < m_targetAngle ? m_step : 0f;
            angle = Mathf.Min(angle, m_targetAngle);
           
            OnMidMovement?.Invoke();
            m_canPlayAtEnd = true;

        }

        if(!m_lockEndEvent && m_canPlayAtEnd)
        {
            // Tests last frame's angle, rounded to a whole degree, against the amplitude, so the
            // match needs angle to hold a whole number. For example, with angle 30 a previous
            // value of 29.7 or -30.2 triggers it.
            if (Mathf.Round(actualAngle) == angle || Mathf.Round(actualAngle) == -angle)
            {
                OnEndMovement?.Invoke();
                m_canPlayAtEnd = false;
                EffectManager.Instance.VibrationManager.SetData(m_currentVibration);
            }
        }
        

        actualAngle = rate;

        // Rotation is built from the stored start rotation each frame, so the swing does not
        // accumulate drift.
        transform.localRotation = m_startRot * Quaternion.AngleAxis(actualAngle, m_Axis);
        
    }


    #endregion Start Update
}
