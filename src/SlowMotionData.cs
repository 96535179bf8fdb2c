/*
 * Slow motion settings: a time scale, a flag and a duration, held as public fields without
 * properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SlowMotionData", menuName = "Effect/Other Effects/Slow Motion Data", order = 1)]
public class SlowMotionData : ScriptableObject
{
    [SerializeField] public float _TimeScaleSlowMotion;
    [SerializeField] public bool _UseTimeToEndSlowMotion;
    [SerializeField] public float _Duration;
}
