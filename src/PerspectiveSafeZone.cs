/*
 * Sizes a camera's view from a target height. Width is height times the camera aspect. When
 * fitFieldOfViewWithHeight is set, the vertical field of view is refitted so that Height fills the
 * frame at Distance. UpdateViewWidth does this work and runs from the Height setter, the Width
 * getter and editor validation.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class PerspectiveSafeZone : MonoBehaviour
{
    [SerializeField]
    protected float m_viewHeight;
    [SerializeField]
    protected float m_fieldOfView;
    protected float m_viewWidth;
    [SerializeField]
    public float Distance;

    public bool fitFieldOfViewWithHeight;

    protected Camera m_camera;

    public float Height
    {
        get
        {
            return m_viewHeight;
        }
        set
        {
            m_viewHeight = value;
            UpdateViewWidth();
        }
    }

    public float Width
    {
        get
        {
            UpdateViewWidth();
            return m_viewWidth;
        }
    }

    public Camera Camera
    {
        get
        {
            if (!m_camera)
            {
                m_camera = GetComponent<Camera>();
            }

            return m_camera;
        }
    }

    public void UpdateViewWidth()
    {
        float angle = Mathf.Atan(Distance / (Height / 2)) * Mathf.Rad2Deg;

        // fit vertical FOV with player height cam distance
        if (fitFieldOfViewWithHeight)
        {
            // Example: Distance 10 and Height 20 give atan(10/10) = 45, so the field of view
            // becomes (90 - 45) * 2 = 90 degrees.
            float fitAngle = (90 - angle) * 2;
            Camera.fieldOfView = fitAngle;
        }

        m_viewWidth = m_viewHeight * Camera.aspect;
    }

    protected void OnValidate()
    {
        UpdateViewWidth();
    }
}
