using UnityEngine;

/// <summary>
/// Class OtherEffectsManager contains effects launcher
/// </summary>
public class OtherEffectsManager : MonoBehaviour
{

    #region Fields

    private bool m_isInCinematic = false;
    [SerializeField] private RippleEffectData _rippleEffectData;
    [SerializeField] private RippleEffect _rippleEffect;

    [SerializeField] public FadeEffect m_fadeEffect;

    [SerializeField] public ChromaticAberrationEffect m_chromaticAberrationEffect;
    [SerializeField] public SlowMotionEffect m_slowMotionEffect;
    [SerializeField] public BloomFaderEffect m_bloomFader;

    #endregion

    #region Getter/Setter
    /// <summary>
    /// Sets the ripple effect data
    /// </summary>
    public RippleEffectData RippleEffectData
    {
        set { _rippleEffectData = value; _rippleEffect.SetData(value); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Effect launched by LaunchEffect
    /// </summary>
    private OtherEffects currentEffect;

    /// <summary>
    /// This function is Use to enable and start the current effect
    /// </summary>
    public void LaunchEffect()
    {
        currentEffect.enabled = true;
        currentEffect.StartEffect();
    }
    /// <summary>
    /// This function is Use to launch the fade effect
    /// </summary>
    public void Fade()
    {
        currentEffect = m_fadeEffect;
        LaunchEffect();
    }
    public void ChromaticAberation()
    {
        currentEffect = m_chromaticAberrationEffect;
        LaunchEffect();
    }
    public void BloomFader()
    {
        currentEffect = m_bloomFader;
        LaunchEffect();
    }
    public void SlowMotion()
    {
        currentEffect = m_slowMotionEffect;
        LaunchEffect();
    }

    public void SetDataRippleEffect(RippleEffectData data)
    {
        _rippleEffect.SetData(data);
    }

    public void RippleEffect(Transform transform)
    {
        _rippleEffect.Emit(Camera.main.WorldToViewportPoint(transform.position));
    }

    public void StopRippleEffect()
    {
        _rippleEffect.reflectionStrength = 0f;
        _rippleEffect.refractionStrength = 0f;
        _rippleEffect.waveSpeed = 0f;
        _rippleEffect.dropInterval = 0f;
    }
    #endregion
}
