/*
 * Animates a float from its current value toward a target over fadeDuration, stepping in
 * FixedUpdate and reporting each new value through onCurrentValueChange. TargetValue records the
 * start value and end time and enables the component. Fade then eases the value, and at the end
 * time it snaps to the target, raises onTargetValueReached, and either fades back or disables
 * itself. Between fades the component is disabled, so no step runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FloatFader : MonoBehaviour
{
    public enum Mode
    {
        Linear,
        Accelerating,
        Decelerating,
        Curve
    }


    [Header("Fade Parameters")]
    public float fadeDuration = 1f;
    public float targetValue = 100f;
    public Mode mode = new Mode();
    public AnimationCurve animationCurve;

    [Header("Value Parameters")]
    [SerializeField] private float currentValue = 0f;

    [Header("Options")]
    [SerializeField] private bool loop = false;
    [SerializeField] private bool resetAtEndFade = false;
    [SerializeField] bool ignoreTimeScale = false;

    [System.Serializable]
    public class FloatEvent : UnityEvent<float> { }
    public UnityEvent onTargetSet = new UnityEvent();
    public FloatEvent onCurrentValueChange = new FloatEvent();
    public UnityEvent onTargetValueReached = new UnityEvent();

    IEnumerator fadeCoroutine = null;
    float startValue;
    float time;
    float fadeStartTime;
    float fadeEndTime;

    private void Awake()
    {
        // Starts disabled so no fade step runs until TargetValue enables the component.
        this.enabled = false;
    }



    [ContextMenu("TestRatio")]
    void TestRatio()
    {
        this.enabled = true;
        TargetValue(1);
    }


    public float CurrentValue
    {
        get
        {
            return currentValue;
        }

        // Every write through this setter raises onCurrentValueChange; writing the field directly
        // skips the event.
        private set
        {
            currentValue = value;
            onCurrentValueChange.Invoke(value);
        }
    }

    public void SetFlatValue(float value)
    {
        StopFade();
        targetValue = value;
        CurrentValue = targetValue;
    }

    public void TargetValue(float target)
    {
        targetValue = target;
        StartFade();
        if (onTargetSet != null) onTargetSet.Invoke();
    }

    public void ResetStartValue()
    {
        StopFade();
        CurrentValue = startValue;
    }

    /// <summary>
    /// Samples the clock once so the first Fade step sees t = 0; for example, with fadeDuration 2
    /// started at time 10, fadeEndTime is 12.
    /// </summary>
    void StartFade()
    {
        StopFade();

        time = GetTime(ignoreTimeScale);
        fadeStartTime = time;
        fadeEndTime = fadeStartTime + fadeDuration;
        startValue = currentValue;

        this.enabled = true;
    }
    
    void StopFade()
    {
        this.enabled = false;
    }

    float GetTime(bool ignoreTimeScale)
    {
        if (ignoreTimeScale)
        {
            return Time.realtimeSinceStartup;
        }
        else
        {
            // fixedTime follows scaled time, so a time scale of zero freezes the fade unless
            // ignoreTimeScale is set.
            return Time.fixedTime;
        }
    }

    private void FixedUpdate()
    {
        Fade();
    }

    /// <summary>
    /// Progress t comes from the time sampled at the end of the previous step, so t lags by one
    /// step and the exact target is reached only through the end-of-fade snap.
    /// </summary>
    void Fade()
    {
        // GET TIME RATIO ON THE FADE DURATION
        float t = (time - fadeStartTime) / fadeDuration;

        // UPDATE THE CURRENT VALUE USING TYPE OF LERP MODE
        switch (mode)
        {
            // At t = 0.5 in a 0 to 100 fade, Linear gives 50, Decelerating uses sin(45°) ≈ 0.707
            // for 70.7, and Accelerating uses 1 − 0.707 for 29.3.
            case Mode.Linear:
                CurrentValue = Mathf.Lerp(startValue, targetValue, t);
                break;
            case Mode.Accelerating:
                CurrentValue = Mathf.Lerp(startValue, targetValue, 1 - Mathf.Sin((1 - t) * (Mathf.PI * 0.5f)));
                break;
            case Mode.Decelerating:
                CurrentValue = Mathf.Lerp(startValue, targetValue, Mathf.Sin(t * (Mathf.PI * 0.5f)));
                break;
            case Mode.Curve:
                CurrentValue = Mathf.Lerp(startValue, targetValue, animationCurve.Evaluate(t));
                break;
            default:
                break;
        }

        // CHECK IF THE EFFECT IS OVER
        time = GetTime(ignoreTimeScale);
        if (time >= fadeEndTime)
        {
            CurrentValue = targetValue;
            onTargetValueReached.Invoke();
            // CONTROL THE END EFFECT
            if (loop)
            {
                // StartFade stores the current value, which is now the old target, as the new
                // start, so looping ping-pongs between the two values.
                TargetValue(startValue);
            }
            else
            {
                this.enabled = false;
            }

            if (resetAtEndFade)
            {
                // Writes the field directly, so listeners are not told of this reset.
                currentValue = startValue;
            }
        }
    }
}
