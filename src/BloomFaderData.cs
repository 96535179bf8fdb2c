/*
 * Editor-created asset that stores the settings of a bloom fade: a duration, a start and an end
 * threshold, and an intensity, each readable only through its property.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[CreateAssetMenu(fileName = "BloomFader", menuName = "Effect/Other Effects/BloomFader", order = 1)]
public class BloomFaderData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
    [SerializeField] private float _startThreshold = 1; public float StartThreshold { get { return _startThreshold; } }
    [SerializeField] private float _endThreshold; public float EndThreshold { get { return _endThreshold; } }
    [SerializeField] private float _newIntensity = 10; public float NewIntensity { get { return _newIntensity; } }
}
