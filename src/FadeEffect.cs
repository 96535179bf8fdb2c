/*
 * Runs a two-phase screen transition by driving the mask value of a ScreenTransitionImageEffect.
 * m_doAction holds the current phase, and Update calls it after the base class advances
 * m_elapsedTime. The phases run in order: fade out with the fade-out mask, hold at full cover for
 * DurationBetweenFade, fade in with the fade-in mask, and hold for DurationAfterFadeIn. Finally
 * the mask is cleared, the image effect is disabled and the effect ends. Each phase setter resets
 * the timer, and the events let other code follow the phases.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FadeEffect : OtherEffects
{
    [Header("Transition Fx")]
    [SerializeField] private ScreenTransitionImageEffect m_screenTransitionImageEffect;
    [SerializeField] private TransitionFxData _transitionFxData;

    public TransitionFxData TransitionFxData
    {
        set
        {
            _transitionFxData = value;
        }
    }

    private Action m_doAction;

    [NonSerialized] public UnityEvent OnEndFadeOutEffect = new UnityEvent();
    [NonSerialized] public UnityEvent OnBeginWaitBetweenFade = new UnityEvent();
    [NonSerialized] public UnityEvent OnEndWaitBetweenFade = new UnityEvent();
    [NonSerialized] public UnityEvent OnEndFadeInEffect = new UnityEvent();

    public event Action<float, float> EndFadeOutEffect; 
    public event Action<float, float> EndFadeInEffect;

    public void SetData(TransitionFxData newData)
    {
        _transitionFxData = newData;
    }

    public override void StartEffect()
    {
        base.StartEffect();
        SetActionFadeOut();
    }

    protected override void Update()
    {
        base.Update();
        // m_doAction is only assigned from StartEffect, so Update must not run before StartEffect
        // has been called.
        m_doAction();
    }

    private void SetActionFadeOut()
    {
        m_doAction = DoActionFadeOut;
        m_screenTransitionImageEffect.enabled = true;
        m_screenTransitionImageEffect.m_MaskTexture = _transitionFxData.MaskFadeOut;
        m_elapsedTime = 0;
        m_ratio = 0f;
    }

    private void DoActionFadeOut()
    {
        // Raised on every fade-out frame with the elapsed time and Duration, before the mask is
        // updated for that frame.
        EndFadeOutEffect?.Invoke(m_elapsedTime, _transitionFxData.Duration);

        // Example: Duration 2 and elapsed 0.5 give a mask value of 0.25. On the frame that passes
        // Duration the value can exceed 1 before the wait phase sets it to exactly 1.
        m_ratio = m_elapsedTime / _transitionFxData.Duration;
        m_screenTransitionImageEffect.m_MaskValue = m_ratio;

        if (m_elapsedTime >= _transitionFxData.Duration)
        {
            // The phase switch runs first, so OnBeginWaitBetweenFade fires before
            // OnEndFadeOutEffect.
            SetActionWaitEndFadeOut();
            OnEndFadeOutEffect?.Invoke();
        }
    }

    private void SetActionWaitEndFadeOut()
    {
        OnBeginWaitBetweenFade?.Invoke();
        m_doAction = DoActionWaitEndFadeOut;
        m_screenTransitionImageEffect.m_MaskValue = 1.0f;
        m_elapsedTime = 0;
    }

    private void DoActionWaitEndFadeOut()
    {
        if (m_elapsedTime >= _transitionFxData.DurationBetweenFade)
        {
            SetActionFadeIn();
            OnEndWaitBetweenFade?.Invoke();
        }
    }

    private void SetActionFadeIn()
    {
        m_doAction = DoActionFadeIn;
        m_screenTransitionImageEffect.m_MaskTexture = _transitionFxData.MaskFadeIn;
        m_elapsedTime = 0;
        m_ratio = 0f;
    }

    private void DoActionFadeIn()
    {
        EndFadeInEffect?.Invoke(m_elapsedTime, _transitionFxData.Duration);

        // Mirrors the fade-out: Duration 2 and elapsed 0.5 give 0.75. The value is forced to 0
        // when the closing wait ends.
        m_ratio = 1f - (m_elapsedTime / _transitionFxData.Duration);
        m_screenTransitionImageEffect.m_MaskValue = m_ratio;

        if (m_elapsedTime >= _transitionFxData.Duration)
        {
            SetActionWaitEndFadeIn();
        }
    }

    void SetActionWaitEndFadeIn()
    {
        m_doAction = DoActionWaitEndFadeIn;
        m_elapsedTime = 0;
    }

    private void DoActionWaitEndFadeIn()
    {
        if (m_elapsedTime >= _transitionFxData.DurationAfterFadeIn)
        {
            m_screenTransitionImageEffect.m_MaskValue = 0f;
            OnEndFadeInEffect?.Invoke();
            m_screenTransitionImageEffect.enabled = false;
            EndEffect();
        }
    }
}
