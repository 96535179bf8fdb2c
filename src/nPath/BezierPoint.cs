/*
 * A path point with an in handle and an out handle; setting Position makes its BezierPath refresh
 * the handles of this point and its neighbours.
 */
using UnityEngine;

namespace nPath
{
	public class BezierPoint : PositionPoint
	{
		public BezierPath BezierPath => (BezierPath) ParentPath;
		[SerializeField]TangentPoint inTangent;
		[SerializeField]TangentPoint outTangent;

		public override Vector3 Position
		{
			get => base.Position;
			set
			{
				Vector3 oldPosition = base.Position;
				base.Position = value;
				BezierPath.MovePositionPoint(this, oldPosition);
			}
		}
		public TangentPoint InTangent { get => inTangent; set => inTangent = value; }
		public TangentPoint OutTangent { get => outTangent; set => outTangent = value; }
	}
}
