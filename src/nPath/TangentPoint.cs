/*
 * A handle under a BezierPoint whose mode decides who may move it. Setting Position or
 * LocalPosition moves only MANUAL and CONNECTE handles; BezierPath places AUTO and LINEAR
 * ones through the transform. A CONNECTE handle keeps its partner opposite it about the point, at
 * the partner's own distance, so connectedTangent must be set.
 */
using System;
using UnityEngine;

namespace nPath
{
	public class TangentPoint : MonoBehaviour
	{
		BezierPoint bezierPoint;
		[HideInInspector][SerializeField] ETangentMode m_tangentMode = ETangentMode.MANUAL;
		public TangentPoint connectedTangent;
		[SerializeField]
		private ETangent m_tangentType;

		[Range(0f,1f)]public float m_diameter = .375f;
		public Color m_color = Color.red;
		public Vector3 m_snap = new Vector3(.5f, .5f, .5f);
        public virtual Vector3 Position
		{
			get => transform.position;
			set
			{
				if (TangentMode == ETangentMode.MANUAL || TangentMode == ETangentMode.CONNECTE)
				{
					transform.position = value;
				}
				if (TangentMode == ETangentMode.CONNECTE)
				{
					// Example: point at origin, partner at (0,3,0), this handle moved to (2,0,0):
					// the partner goes to (-3,0,0).
					float distance = (BezierPoint.Position - connectedTangent.Position).magnitude;
					Vector3 aT = (BezierPoint.Position - transform.position).normalized;
					connectedTangent.transform.position = BezierPoint.Position + aT * distance;
				}
			}
		}
		public virtual Vector3 LocalPosition
		{
			get => transform.localPosition;
			set
			{
				if (TangentMode == ETangentMode.MANUAL || TangentMode == ETangentMode.CONNECTE)
				{
					transform.localPosition = value;
				}
				if (TangentMode == ETangentMode.CONNECTE)
				{
					float distance = (BezierPoint.Position - connectedTangent.Position).magnitude;
					Vector3 aT = (BezierPoint.Position - transform.position).normalized;
					connectedTangent.transform.position = BezierPoint.Position + aT * distance;
				}
			}
		}
		public ETangent TangentType { get => m_tangentType; set => m_tangentType = value; }
        public ETangentMode TangentMode 
		{
			get => m_tangentMode;
			set
			{
				m_tangentMode = value;
				// Writes the partner's field rather than its setter, so the two never update each
				// other in a loop; leaving CONNECTE drops the partner to MANUAL.
				if (m_tangentMode == ETangentMode.CONNECTE) connectedTangent.m_tangentMode = ETangentMode.CONNECTE;
				else if (connectedTangent.TangentMode == ETangentMode.CONNECTE) connectedTangent.m_tangentMode = ETangentMode.MANUAL;
			}
		}
		public BezierPoint BezierPoint {
			get
			{
				if (bezierPoint == null) bezierPoint = GetComponentInParent<BezierPoint>();
				return bezierPoint;
			}
		}
	}
}
