/*
 * The orientation part of BezierPath: the rotation that looks along the path's tangent at a pos,
 * keeping the path object's up as the up direction.
 */
using UnityEngine;

namespace nPath
{
	public partial class BezierPath
	{
		public override Quaternion EvaluateOrientation(float pos)
		{
			Vector3 tangent = EvaluateTangent(pos);
			if (tangent.sqrMagnitude < Epsilon) return transform.rotation;
			return Quaternion.LookRotation(tangent, transform.rotation * Vector3.up);
		}
	}
}
