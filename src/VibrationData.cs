/*
 * Vibration settings with a duration and an intensity; the Range attribute keeps the Inspector
 * slider for intensity between 0 and 5.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VibrationData", menuName = "Effect/Vibration/Vibration Data", order = 1)]
public class VibrationData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
    [Tooltip ("Use Intensity for the Vibration")]
    [SerializeField] [Range (0,5)] private float _intensity = 1; public float Intensity { get { return _intensity; } }
}
