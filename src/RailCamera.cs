/*
 * Camera rail trigger: any collider entering or leaving raises static events, but only when the
 * path has points. MainCamera switches to rail mode with this rail and its projected-focus flag on
 * entry, and back to following on exit.
 */
using System;
using UnityEngine;

public class RailCamera : Rail
{
    public static event Action<RailCamera, bool> OnEnterRail = null;
    public static event Action OnExitRail = null;

    public Vector3 offsetPosition = Vector3.zero;
    public bool m_IgnoreBoundaries = false;
    public bool m_IgnorePrpjectedFocus = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_path.m_path.m_pathPoints.Count > 0)
        {
            OnEnterRail?.Invoke(this, m_IgnorePrpjectedFocus);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (m_path.m_path.m_pathPoints.Count > 0)
        {
            OnExitRail?.Invoke();
        }
    }
}
