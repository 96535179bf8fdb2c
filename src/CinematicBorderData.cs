/*
 * Editor-created asset holding one value, the duration of a cinematic border effect, zero on a new
 * asset.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "CinematicBorderData", menuName = "Effect/Other Effects/Cinematic Border Data", order = 1)]
public class CinematicBorderData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
}
