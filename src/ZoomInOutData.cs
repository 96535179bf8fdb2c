/*
 * Zoom in and out settings: a camera height, 10 by default, and a duration, zero by default.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ZoomInOutData", menuName = "Effect/Zoom/Zoom In Out Data", order = 1)]
public class ZoomInOutData : ScriptableObject
{
    [SerializeField] private float _heightCamera = 10; public float HeightCamera { get { return _heightCamera; } }
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
}
