/*
 * Fades a CanvasGroup in over m_duration and holds it for m_durationWait. It then fades either the
 * same group or its parent out over m_duration, disables itself and fires OnEndFade. Update adds
 * frame time before calling the current phase delegate, and each phase setter resets the clock, so
 * Start leads to fade-in, fade-in to wait, and wait to fade-out.
 */
using com.brirorex.spear;
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class SplashScreen : MonoBehaviour
{
    [SerializeField]
    private float m_duration;
    [SerializeField]
    private float m_durationWait;
    [SerializeField]
    private CanvasGroup m_canvasGroup;
    [SerializeField]
    private CanvasGroup m_canvasGroupParent;
    [SerializeField]
    private bool m_isfadeOutParent;
    [SerializeField]
    private UnityEvent OnEndFade;

    private float m_elapsedTime;
    private Action m_doAction;

    private int index;


    private void Start()
    {
        SetModeFadeIn();
    }

    private void Update()
    {
       
        m_elapsedTime += Time.deltaTime;
        m_doAction();
    }


    private void SetModeFadeIn()
    {
        m_elapsedTime = 0f;
        m_doAction = DoActionFadeIn;
    }

    private void DoActionFadeIn()
    {
        // Example: with m_duration 2 and 0.5 s elapsed, alpha is 0.25. On the frame that crosses
        // the duration, alpha is forced to exactly 1.
        m_canvasGroup.alpha = m_elapsedTime / m_duration;
        if (m_elapsedTime >= m_duration)
        {
            SetModeWait();
            m_canvasGroup.alpha = 1f;
        }
    }

    private void SetModeFadeOut()
    {
        m_elapsedTime = 0f;
        m_doAction = DoActionFadeOut;
    }

    private void DoActionFadeOut()
    {
        m_canvasGroup.alpha = 1f - (m_elapsedTime / m_duration);

        if (m_elapsedTime >= m_duration)
        {
            m_canvasGroup.alpha = 0f;
            // Disabling stops Update, so no phase runs after the event.
            enabled = false;

			OnEndFade?.Invoke();
		}
    }

    private void SetModeWait()
    {
        m_elapsedTime = 0.0f;
        m_doAction = DoActionWait;
    }

    private void DoActionWait()
    {
        if (m_elapsedTime >= m_durationWait)
        {
            // When m_isfadeOutParent is set, the field is replaced, so the child group stays at
            // alpha 1 while the parent fades out around it.
            m_canvasGroup = m_isfadeOutParent ? m_canvasGroupParent : m_canvasGroup;
            SetModeFadeOut();
        }
    }


}
