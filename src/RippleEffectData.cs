/*
 * Editor-created asset holding ripple effect parameters: refraction and reflection strengths, a
 * wave-shape curve, a duration, a wave speed, a drop interval and a reflection colour, each a
 * public field with a read-only property.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RippleEffectData", menuName = "Effect/Other Effects/Ripple Effect Data", order = 1)]
public class RippleEffectData : ScriptableObject
{
    [SerializeField] public float _refractionStrength = 0.209f; public float RefractionStrength { get { return _refractionStrength; } }
    [SerializeField] public AnimationCurve _waveForm; public AnimationCurve WaveForm { get { return _waveForm; } }
    [SerializeField] public float _duration = 0.01f; public float Duration { get { return _duration; } }
    [SerializeField] public float _reflectionStrength = 0.145f; public float ReflectionStrength { get { return _reflectionStrength; } }
    [SerializeField] public float _waveSpeed = 1.47f; public float WaveSpeed { get { return _waveSpeed; } }
    [SerializeField] public float _dropInterval = 0.5f; public float DropInterval { get { return _dropInterval; } }
    /// <summary>
    /// Color.grey is (0.5, 0.5, 0.5, 1).
    /// </summary>
    [SerializeField] public Color _reflectionColor = Color.grey; public Color ReflectionColor { get { return _reflectionColor; } }
}
