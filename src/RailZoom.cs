/*
 * Zoom rail trigger. Entering raises OnEnterRail, which MainCamera uses to drive zoom from the
 * rail's node values, and records the current view height. Leaving restores that height when
 * m_resetZoomOnExit is set.
 */
using System.Runtime.CompilerServices;
using nPath;
using UnityEngine;

public class RailZoom : Rail
{
    public static event System.Action<RailZoom> OnEnterRail;
    public static event System.Action OnExitRail;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_path.m_path.m_pathPoints.Count > 0)
        {
            OnEnterRail?.Invoke(this);
            zoomOnInside = GameManager.Instance.MainCamera.PerspectiveSafeZone.Height;
        }
    }

    private void OnTriggerStay2D(Collider2D Collider2D)
    {
        // While the collider overlaps, entry is raised again whenever the camera is not in
        // rail-zoom mode, such as after another zoom rail's exit cleared it.
        if (!GameManager.Instance.MainCamera.m_isRailedZoom)
        {
            OnEnterRail?.Invoke(this);
            zoomOnInside = GameManager.Instance.MainCamera.PerspectiveSafeZone.Height;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (m_path.m_path.m_pathPoints.Count > 0)
        {
            OnExitRail?.Invoke();

            if (m_resetZoomOnExit)
            {
                GameManager.Instance.MainCamera.SetZoomLevel(zoomOnInside);
            }
        }
    }

    [Header("Reset Zoom On Exit")]
    [SerializeField]
    private ZoomInOutData m_resetZoomDataOnExit;
    float zoomOnInside;
    [SerializeField]
    private bool m_resetZoomOnExit;
}
