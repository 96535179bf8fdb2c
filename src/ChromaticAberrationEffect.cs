/*
 * Fades the chromatic aberration intensity of a post-processing volume from its current value to a
 * target over a set time. StartEffect records the present intensity and turns on the layer and
 * volume. Each Update lerps from that recorded value. EndEffect, called once the shared timer
 * reaches Duration, turns the layer and volume off again.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class ChromaticAberrationEffect : OtherEffects
{
    [Header("Aberation Chromatique")]
    [SerializeField] private ChromaticAberrationData _chromaticAberationData;

    [SerializeField] private PostProcessVolume m_postProcessVolume;
    [SerializeField] private PostProcessLayer m_postProcessLayer;

    private ChromaticAberration aberration;
    private float startValueAberration;

    private ChromaticAberrationMode m_mode;
    public ChromaticAberrationData ChromaticAberationData
    {
        set
        {
            _chromaticAberationData = value;
        }
    }
        
    protected override void Start()
    {
        base.Start();
        m_postProcessVolume.profile.TryGetSettings(out aberration);
    }

    public void SetData(ChromaticAberrationData newData)
    {
        _chromaticAberationData = newData;
    }

    public override void StartEffect()
    {
        base.StartEffect();
        m_elapsedTime = 0;
        // The start is whatever intensity the profile holds now, so a second run begins from the
        // value the previous run left behind, not from zero.
        startValueAberration = aberration.intensity.value;

        m_postProcessLayer.enabled = true;
        m_postProcessVolume.enabled = true;
    }
    public override void EndEffect()
    {
        base.EndEffect();

        m_postProcessLayer.enabled = false;
        m_postProcessVolume.enabled = false;
    }
    protected override void Update()
    {
        base.Update();

        if (m_mode == ChromaticAberrationMode.NormalSense)
        {
            if (aberration != null)
            {
                // Example: a recorded 0, Value 1, Duration 0.5 and elapsed 0.25 give t 0.5 and an
                // intensity of 0.5. Lerp holds t at 1 once elapsed passes Duration.
                aberration.intensity.value = Mathf.Lerp(startValueAberration, _chromaticAberationData.Value, m_elapsedTime / _chromaticAberationData.Duration);
            }
        }

        if (m_mode == ChromaticAberrationMode.ReverseSense)
        {
            if (aberration != null)
            {
                aberration.intensity.value = Mathf.Lerp(startValueAberration, 0, m_elapsedTime / _chromaticAberationData.Duration);
            }
        }

        if (m_elapsedTime >= _chromaticAberationData.Duration)
        {
            EndEffect();
        }
    }
}
