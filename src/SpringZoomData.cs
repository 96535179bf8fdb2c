/*
 * Spring zoom settings: a curve, a duration and an amplitude, each read through a property.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpringZoomData", menuName = "Effect/Zoom/Spring Zoom Data", order = 1)]
public class SpringZoomData : ScriptableObject
{
    [Tooltip ("Curve of the Shake")]
    [SerializeField] private AnimationCurve _springCurve; public AnimationCurve SpringCurve { get { return _springCurve; } }
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
    [Tooltip ("Use Amplitude for Spring Shakes")]
    [SerializeField] [Range (0.01f,10)] private float _amplitude = 1; public float Amplitude { get { return _amplitude; } }
}
