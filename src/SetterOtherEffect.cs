/*
 * Lets a component trigger slow motion, chromatic aberration or a fade transition. Each method
 * passes the data to the matching effect on the shared EffectManager before calling the manager's
 * trigger method.
 */
using UnityEngine;

public class SetterOtherEffect : MonoBehaviour
{
    public void SetSlowMotion(SlowMotionData newData)
    {
        EffectManager.Instance.OtherEffectsManager.m_slowMotionEffect.SetData(newData);
        EffectManager.Instance.OtherEffectsManager.SlowMotion();
    }
    public void SetChromaticAberration( ChromaticAberrationData newData)
    {
        EffectManager.Instance.OtherEffectsManager.m_chromaticAberrationEffect.SetData(newData);
        EffectManager.Instance.OtherEffectsManager.ChromaticAberation();
    }
    public void SetFadeTransitionFX(TransitionFxData newData)
    {
        EffectManager.Instance.OtherEffectsManager.m_fadeEffect.SetData(newData);
        EffectManager.Instance.OtherEffectsManager.Fade();
    }
}
