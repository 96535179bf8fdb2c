/*
 * Builds a 2D vector from two axis objects, horizontal as x and vertical as y, and can scale it to
 * unit length.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	[CreateAssetMenu(menuName ="Rewired/Axis2DAsset")]
	public class Axis2DAsset : ScriptableObject
	{
		[SerializeField] protected AxisObject m_actionHorizontal;
		[SerializeField] protected AxisObject m_actionVertical;

		[SerializeField] private bool m_normalised;

		protected int indexControl;

		public virtual Vector2 Value {
			get {
				// Normalizing leaves a centred stick at (0,0) and turns (1,1) into about
				// (0.707,0.707).
				if (m_normalised) {
					return new Vector2(m_actionHorizontal.Value, m_actionVertical.Value).normalized;
				} else {
					return new Vector2(m_actionHorizontal.Value, m_actionVertical.Value);
				}
			}
		}

		public virtual int IndexControl {
			get {
				return indexControl;
			}
		}
	}
}
