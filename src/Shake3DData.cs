/*
 * Subtype of ShakeData that adds no fields, giving 3D shakes their own asset type and menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Shake3DData", menuName = "Effect/Shake/Shake 3D Data", order = 1)]
public class Shake3DData : ShakeData
{
}
