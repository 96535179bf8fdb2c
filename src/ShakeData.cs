/*
 * Base shake settings: a duration and an intensity that the spring and 3D shake assets inherit.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpringShakeData", menuName = "Effect/Shake/Spring Shake Data", order = 1)]
public class ShakeData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
    [Tooltip ("Use Amplitude for Spring Shakes")]
    [SerializeField] [Range (0,5)] private float _intensity = 1; public float Intensity { get { return _intensity; } }
}
