/*
 * Stores a triangle's facing and turns the object to match by writing its local z angle.
 */
using UnityEngine;

public class TriangleBlock : MonoBehaviour
{
    [SerializeField, HideInInspector]
    private TrianglePosition trianglePosition;

    /// <summary>
    /// DOWN, RIGHT, UP and LEFT map to 0, 90, 180 and -90 degrees; any other value keeps the
    /// current angle.
    /// </summary>
    public TrianglePosition TrianglePosition { get => trianglePosition; set { trianglePosition = value; if (trianglePosition == TrianglePosition.DOWN) LocalAngle = 0; else if (trianglePosition == TrianglePosition.RIGHT) LocalAngle = 90; else if (trianglePosition == TrianglePosition.UP) LocalAngle = 180; else if (trianglePosition == TrianglePosition.LEFT) LocalAngle = -90; } }
    private float LocalAngle
    {
        // Unity reports Euler angles from 0 to 360, so -90 reads back as 270.
        get => transform.localEulerAngles.z; set
        {
            Vector3 angles = transform.localEulerAngles;
            angles.z = value;
            transform.localEulerAngles = angles;
        }
    }
}
