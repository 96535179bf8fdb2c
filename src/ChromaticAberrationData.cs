/*
 * Editor-created asset holding a chromatic aberration duration and value, both zero on a new
 * asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChromaticAberation", menuName = "Effect/Other Effects/Chromatic Aberation", order = 1)]
public class ChromaticAberrationData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
    [SerializeField] private float _value; public float Value { get { return _value; } }
}
