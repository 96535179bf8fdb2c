/*
 * Editor-created asset holding the duration of a freeze frame, zero on a new asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FreezeFrameData", menuName = "Effect/Other Effects/Freeze Frame Data", order = 1)]
public class FreezeFrameData : ScriptableObject
{
    [SerializeField] private float _duration; public float Duration { get { return _duration; } }
}
