/*
 * Fades a CanvasGroup's alpha through a fixed run of steps kept as delegates: fade from the start
 * alpha to the end alpha, then either finish or wait, fade back and finish. OnEnable resets the
 * step index and runs step 0. Update advances the timer, and each time the ratio reaches 1 it
 * calls SwitchAction, which runs the current delegate and moves the index on. While the wait step
 * is active, the alpha is left alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasColorAlphaFader : MonoBehaviour
{
    [SerializeField] private CanvasGroup m_canvasGroup;

    [Header("Colors")]
    [SerializeField] private Color m_startColor;
    [SerializeField] private Color m_endColor;

    [Header("Alpha")]
    [SerializeField]
    private float m_startAlphaRef = 0;
    [SerializeField]
    private float m_endAlphaRef = 0;

    private float m_startAlpha;
    private float m_endAlpha;

    [Header("Duration")]
    [SerializeField]
    private float m_durationFade = 0;
    [SerializeField]
    private float m_durationFadeReverse = 0;
    [SerializeField]
    private float m_durationWait = 0;

    private float m_duration = 0;

    private float m_elapsedTime = 0;
    private float m_ratio = 0;

    [SerializeField]
    private bool m_playReverseAtTheEnd = false;

    [SerializeField, HideInInspector]
    private List<System.Action> actions = new List<System.Action>();

    private bool m_isWaiting = false;

    private int m_index = 0;

    private UnityEvent OnEnd;


    private void OnEnable()
    {
        // Builds the steps at runtime when the list is empty, so SwitchAction has a delegate at
        // index 0.
        if (actions.Count == 0)
            OnValidate();

        m_isWaiting = false;

        m_index = 0;

        InitValue();

        SwitchAction();
    }

    private void Update()
    {
        m_elapsedTime += Time.deltaTime;

        // Example: with m_durationFade 2, after 1 second the ratio is 0.5 and the alpha is
        // halfway. A duration of 0 makes the ratio reach 1 at once, so that step is skipped on the
        // first frame.
        m_ratio = m_elapsedTime / m_duration;

        if (m_ratio >= 1)
        {
            SwitchAction();
        }

        if (m_isWaiting)
            return;

        // Mathf.Lerp clamps the ratio to 0..1, so a ratio past 1 still gives m_endAlpha.
        m_canvasGroup.alpha = Mathf.Lerp(m_startAlpha, m_endAlpha, m_ratio);
    }

    private void SetModeForward()
    {
        m_canvasGroup.alpha = m_startAlphaRef;

        m_startAlpha = m_startAlphaRef;

        m_endAlpha = m_endAlphaRef;

        m_duration = m_durationFade;
    }

    private void SetModeWaitAfterForward()
    {
        // Without a reverse, the component ends right after the forward fade and the later steps
        // never run.
        if (!m_playReverseAtTheEnd)
        {
            End();
            return;
        }

        m_duration = m_durationWait;
        m_isWaiting = true;
    }

    private void SetModeReverse()
    {
        m_canvasGroup.alpha = m_endAlphaRef;

        m_isWaiting = false;

        m_startAlpha = m_endAlphaRef;

        m_endAlpha = m_startAlphaRef;

        m_duration = m_durationFadeReverse;

        // Resets the timer and sets the alpha to the new start value, so the reverse fade begins
        // at the end alpha.
        ReverseValue();
    }

    private void InitValue()
    {
        m_elapsedTime = 0;
        m_ratio = 0;

        m_canvasGroup.alpha = m_startAlpha;
    }

    private void ReverseValue()
    {

        m_startAlpha = m_endAlphaRef;
        m_endAlpha = m_startAlphaRef;

        InitValue();
    }

    private void End()
    {
        OnEnd?.Invoke();
        // Disabling stops Update. The next OnEnable restarts the sequence from step 0.
        enabled = false;
    }

    private void SwitchAction()
    {
        m_elapsedTime = 0;
        actions[m_index]();
        // The index moves on after the call, even when the step disabled the component.
        m_index++;
    }

    private void OnValidate()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();

        // Clearing first keeps repeated validation from adding duplicate steps.
        actions.Clear();
        actions.Add(SetModeForward);
        actions.Add(SetModeWaitAfterForward);
        actions.Add(SetModeReverse);
        actions.Add(End);
    }
}
