/*
 * Edit-mode Bezier point for travelling rails with a handle colour and a destroyed-point event.
 */
using UnityEngine;
using nPath;
using System;

[ExecuteInEditMode]
public class NodeRailTravelling : BezierPoint
{
    public event Action<NodeRailTravelling> OnDestroyedPointRail = null;
    [SerializeField]
    public Color m_ColorHandles = Color.red;
}
