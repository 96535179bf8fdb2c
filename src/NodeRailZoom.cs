/*
 * Edit-mode Bezier point carrying the zoom value that MainCamera interpolates along a zoom rail.
 */
using nPath;
using UnityEngine;

[ExecuteInEditMode]
public class NodeRailZoom : BezierPoint
{
    [SerializeField]
    public float m_ZoomValue = 0;
}
