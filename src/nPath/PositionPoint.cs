/*
 * A path point whose Position is its world transform position, plus size, colour and snap
 * settings.
 */
using UnityEngine;

namespace nPath
{
	public class PositionPoint : PathPoint
	{
		[Range(0f,1f)]public float m_diameter = .5f;
		public Color m_color = Color.red;
		public Vector3 m_snap = new Vector3(.5f, .5f, .5f);
		public virtual Vector3 Position
		{
			get => transform.position;
			set => transform.position = value;
		}
	}
}
