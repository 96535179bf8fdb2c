/*
 * Fades the bloom threshold of a post-processing volume over a set time. Start fetches the Bloom
 * settings from the volume profile. StartEffect resets the shared timer, turns on the layer and
 * volume, and sets the bloom intensity. Each Update then lerps the threshold and calls EndEffect
 * once the timer passes Duration.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class BloomFaderEffect : OtherEffects
{
    [Header("Bloom")]
    [SerializeField] BloomFaderData _bloomFaderData;

    [SerializeField] private PostProcessVolume m_postProcessVolume;
    [SerializeField] private PostProcessLayer m_postProcessLayer;

    private Bloom m_bloom;
    public BloomFaderData BloomFaderData
    {
        set
        {
            _bloomFaderData = value;
        }
    }


    private BloomFaderMode m_mode;

    protected override void Start()
    {
        base.Start();
        // TryGetSettings leaves m_bloom null when the profile has no Bloom override. StartEffect
        // writes to m_bloom without a check, so the profile must hold one.
        m_postProcessVolume.profile.TryGetSettings(out m_bloom);
    }

    public void SetData(BloomFaderData newData)
    {
        _bloomFaderData = newData;
    }

    public override void StartEffect()
    {
        base.StartEffect();
        m_elapsedTime = 0;

        m_postProcessLayer.enabled = true;
        m_postProcessVolume.enabled = true;
        m_bloom.intensity.value = _bloomFaderData.NewIntensity;
    }
    public override void EndEffect()
    {
        base.EndEffect();
    }
    protected override void Update()
    {
        base.Update();

        if (m_mode == BloomFaderMode.Forward)
        {
            if (m_bloom != null)
            {
                // Mathf.Lerp clamps t to 0..1. Example: StartThreshold 1, EndThreshold 0.2,
                // Duration 2 and elapsed 0.5 give t 0.25 and a threshold of 0.8.
                m_bloom.threshold.value = Mathf.Lerp(_bloomFaderData.StartThreshold, _bloomFaderData.EndThreshold, m_elapsedTime / _bloomFaderData.Duration);
            }
        }

        if (m_mode == BloomFaderMode.Reverse)
        {
            if (m_bloom != null)
            {
                m_bloom.threshold.value = Mathf.Lerp(_bloomFaderData.EndThreshold, _bloomFaderData.StartThreshold, m_elapsedTime / _bloomFaderData.Duration);
            }
        }


        if (m_elapsedTime >= _bloomFaderData.Duration)
        {
            EndEffect();
        }
    }
}
