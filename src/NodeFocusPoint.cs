/*
 * Edit-mode position point for focus points that adds only a handle colour.
 */
using nPath;
using UnityEngine;

[ExecuteInEditMode]
public class NodeFocusPoint : PositionPoint
{
    [SerializeField]
    public Color m_ColorHandles = Color.red;
}
