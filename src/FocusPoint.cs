/*
 * Trigger zone that points the camera at a node. Entering or leaving it, or calling its public
 * methods, raises static events. MainCamera uses these to switch into focus-point mode with this
 * zone's zoomLevel, m_Node and m_speedLag, and to switch back out.
 */
using UnityEngine;
using System;
using nPath;

public class FocusPoint : MonoBehaviour
{
    #region REFERENCE DELEGATE
    public float zoomLevel = 0.0f;
    public PositionPoint m_Node = null;
    public Vector2 m_speedLag = Vector2.zero;
    #endregion

    #region ACTIONS EVENT
    public static event Action<FocusPoint> OnEnterZone = null;
    public static event Action OnExitZone = null;
    #endregion

    #region PUBLIC METHODS
    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnActiveFocusPoint();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        OnExitFocusPoint();
    }

    public void OnActiveFocusPoint()
    {
        OnEnterZone?.Invoke(this);
    }

    public void OnExitFocusPoint()
    {
        OnExitZone?.Invoke();
    }
    #endregion
}
