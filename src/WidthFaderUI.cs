/*
 * Animates a RectTransform's sizeDelta from the size taken in Start to m_endSize over m_duration
 * along a curve. It sends the curve value out through Ratio, then raises OnEndMovement and
 * disables itself. OnEnable restarts the timer and raises OnStartMovement. The members are virtual
 * so subclasses can change each stage.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class WidthFaderUI : MonoBehaviour
{
    [Serializable]
    public class FloatEvent : UnityEvent<float> { };


    [SerializeField]
    protected Vector2 m_endSize;
    protected Vector2 m_startSize;

    [SerializeField]
    protected float m_duration = 1;

    [SerializeField]
    protected AnimationCurve m_curve;

    protected float m_elapsedTime = 0;

    protected float m_ratio = 0;
    
    [SerializeField]
    protected FloatEvent OnRatioEvolve = new FloatEvent();
    public float Ratio
    {
        get { return m_ratio; }
        protected set
        {
            m_ratio = value;
            OnRatioEvolve.Invoke(value);
        }
    }

    [SerializeField]
    protected UnityEvent OnStartMovement;

    [SerializeField]
    protected UnityEvent OnEndMovement;

    [SerializeField]
    protected RectTransform rectTransform;

    protected virtual void Start()
    {
        // Start runs once, after the first OnEnable, so each later enable animates from this
        // original size again.
        m_startSize = rectTransform.sizeDelta;
    }

    protected virtual void OnEnable()
    {
        m_elapsedTime = 0;
        OnStartMovement?.Invoke();
    }

    protected virtual void MoveElement()
    {
        // The ratio is taken before the timer moves, so the first frame shows the start size, and
        // the frame that reaches 1 shows the exact end size before ending.
        m_ratio = m_elapsedTime / m_duration;
        rectTransform.sizeDelta = Vector2.Lerp(m_startSize, m_endSize, m_curve.Evaluate(m_ratio));

        // Example: at a ratio of 0.5 on a linear curve, the size is halfway and listeners get 0.5.
        Ratio = m_curve.Evaluate(m_ratio);

        m_elapsedTime += Time.deltaTime;

        if (m_ratio >= 1) { EndMovement(); return; }
    }

    protected virtual void EndMovement()
    {
        OnEndMovement?.Invoke();
        // Disabling stops Update until the next enable starts the movement again.
        enabled = false;
    }


    protected virtual void Update()
    {
        MoveElement();
    }

    private void OnValidate()
    {
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();
    }
}
