/*
 * Moves a RectTransform's local position from where it sat at Start to m_endPosition over
 * m_duration each Update. It reports curve progress through OnRatioEvolve, disables itself at the
 * end, and restarts from elapsed zero when enabled again.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class PositionFaderUI : MonoBehaviour
{
    [System.Serializable]
    public class FloatEvent : UnityEvent<float> { }

    [SerializeField] protected float m_duration = 1f;
    [SerializeField] protected Vector3 m_endPosition;
    protected Vector3 m_startPosition;

    [SerializeField] protected AnimationCurve m_curve;

    protected float m_elapsedTime;
    protected float m_ratio;
    [SerializeField] protected FloatEvent OnRatioEvolve = new FloatEvent();
    [SerializeField] protected UnityEvent OnStartMovement;
    [SerializeField] protected UnityEvent OnEndMovement;

    [SerializeField] protected RectTransform rectTransform;

    public float Ratio
    {
        get { return m_ratio; }
        protected set
        {
            m_ratio = value;
            OnRatioEvolve.Invoke(value);
        }
    }

    protected virtual void Start()
    {
        // Captured in Start, after the first OnEnable, and never refreshed, so every later run
        // starts from this position.
        m_startPosition = rectTransform.localPosition;
    }

    protected virtual void OnEnable()
    {
        m_elapsedTime = 0;
        if (OnStartMovement != null) OnStartMovement.Invoke();
    }

    protected virtual void MoveElement()
    {
        m_ratio = m_elapsedTime / m_duration;
        rectTransform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_curve.Evaluate(m_ratio));
        Ratio = m_curve.Evaluate(m_ratio);
        m_elapsedTime += Time.deltaTime;
        // m_ratio now holds the curve output, so ending depends on the curve reaching 1.
        if (m_ratio >= 1)
            EndMovement();
    }

    protected virtual void EndMovement()
    {
        if (OnEndMovement != null) OnEndMovement.Invoke();
        this.enabled = false;
    }

    protected virtual void Update()
    {
        MoveElement();
    }

    private void OnValidate()
    {
        // Fills the reference in the editor when it is empty; RequireComponent ensures a
        // RectTransform exists.
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
    }
}
