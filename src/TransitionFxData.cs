/*
 * Settings for a fade transition: a reverse flag, three durations and one mask texture each for
 * fading out and fading in, held as public serialized fields, each mirrored by a read-only
 * property.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TransitionFxData", menuName = "Effect/Other Effects/Transition Fx Data", order = 1)]
public class TransitionFxData : ScriptableObject
{
    [SerializeField] public bool _reverseFade;
    [SerializeField] public float _duration;
    [SerializeField] public float _durationBetweenFade;
    /// <summary>
    /// Only the wait after the fade-in has a non-zero default, 1.
    /// </summary>
    [SerializeField] public float _durationAfterFadeIn = 1;
    [SerializeField] public Texture2D _maskFadeOut;
    [SerializeField] public Texture2D _maskFadeIn;
    public bool ReverseFade { get { return _reverseFade; } }
    public float Duration { get { return _duration; } }
    public float DurationBetweenFade { get { return _durationBetweenFade; } }
    public float DurationAfterFadeIn { get { return _durationAfterFadeIn; } }
    public Texture2D MaskFadeOut { get { return _maskFadeOut; } }
    public Texture2D MaskFadeIn { get{ return _maskFadeIn; } }
}
