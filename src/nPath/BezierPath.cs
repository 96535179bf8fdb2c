/*
 * Builds a path from cubic Bezier segments, each joining two neighbouring points with the first
 * point's out handle and the second's in handle as inner controls. Evaluation maps a native pos to
 * a segment and a local fraction through GetBoundingIndices, then calls SplineHelpers. Edits work
 * the other way: adding, inserting, deleting or moving a point refreshes the AUTO and LINEAR
 * handles of that point and its neighbours, while MANUAL and CONNECTE handles stay where they were
 * put.
 */
using System;
using UnityEngine;

namespace nPath
{
	public partial class BezierPath : Path
	{
		public override float MinPos => 0;
		/// <summary>
		/// Counts segments: four points give 3 on an open path and 4 when looped, since the last
		/// point joins back to point 0; fewer than two points give 0.
		/// </summary>
		public override float MaxPos
		{
			get
			{
				int count = m_pathPoints.Count - 1;
				if (count < 1) return 0;
				return m_Looped ? count + 1 : count;
			}
		}
		public ETangentMode StartTangenteMode = ETangentMode.CONNECTE;
		public override bool	Looped					{ get { return m_Looped; } set { base.Looped = value; } }
		public override int		DistanceCacheSampleStepsPerSegment		{ get { return m_Resolution; } }

		public override Vector3 EvaluatePosition(float pos)
		{
			Vector3 ret = default(Vector3);
			if (m_pathPoints.Count == 0) ret = transform.position;
			else 
			{
				// The returned pos is standardized, so pos minus indexA is the fraction inside the
				// segment; on a looped four-point path, 3.5 gives indexA 3, indexB wrapped to 0
				// and fraction 0.5.
				pos = GetBoundingIndices(pos, out int indexA, out int indexB);
				if (indexA == indexB) ret = ((PositionPoint)m_pathPoints[indexA]).Position;
				else 
				{
					BezierPoint wpA = (BezierPoint)m_pathPoints[indexA];
					BezierPoint wpB = (BezierPoint)m_pathPoints[indexB];
					ret = SplineHelpers.Bezier3(pos - indexA, wpA.Position, wpA.OutTangent.Position, wpB.InTangent.Position, wpB.Position);
				}
			}
			return ret;
		}

		public override Vector3 EvaluateTangent(float pos)
		{
			Vector3 ret = default(Vector3);
			if (m_pathPoints.Count == 0) ret = transform.rotation * Vector3.forward;
			else
			{
				pos = GetBoundingIndices(pos, out int indexA, out int indexB);
				if (indexA == indexB) ret = 3f * (((BezierPoint)m_pathPoints[indexA]).OutTangent.Position - ((BezierPoint)m_pathPoints[indexA]).Position);
				else
				{
					BezierPoint wpA = (BezierPoint)m_pathPoints[indexA];
					BezierPoint wpB = (BezierPoint)m_pathPoints[indexB];
					ret = SplineHelpers.BezierTangent3(pos - indexA, wpA.Position, wpA.OutTangent.Position, wpB.InTangent.Position, wpB.Position);
				}
			}
			return ret;
		}

		/// <summary>
		/// Wraps an index into the list: with 5 points, -1 gives 4 and 5 gives 0; correct only down
		/// to -Count, and it needs a non-empty list.
		/// </summary>
		public int LoopIndex(int i)
		{
			return (i + m_pathPoints.Count) % m_pathPoints.Count;
		}

		public void MovePositionPoint(BezierPoint bezierPoint, Vector3 previousPosition)
		{
			// Reassigning each handle its own position runs the TangentPoint setter, which in
			// CONNECTE mode re-mirrors the paired handle about the point.
			bezierPoint.InTangent.Position = bezierPoint.InTangent.Position;
			bezierPoint.OutTangent.Position = bezierPoint.OutTangent.Position;
			for (int index = bezierPoint.Index - 1; index <= bezierPoint.Index + 1; index++)
			{
				// && binds tighter than ||, so a looped path refreshes all three wrapped indices,
				// while an open path skips neighbours past either end.
				if (index >= 0 && index < m_pathPoints.Count || m_Looped)
				{
					BezierPoint neighbor = (BezierPoint)m_pathPoints[LoopIndex(index)];
					RefreshTangentPosition(neighbor, neighbor.InTangent);
					RefreshTangentPosition(neighbor, neighbor.OutTangent);
				}
			}
		}

		public void RefreshTangentPosition(BezierPoint bezierPoint, TangentPoint tangentPoint)
		{
			Vector3 tangentVector;
			// AUTO aims along the bisector of the two neighbour directions: previous at
			// (-2,0,0), point at origin and next at (4,0,0) give (-1,0,0), so LEFT lands at
			// (-1,0,0) and RIGHT at (2,0,0), flipped by the negative distance.
			if (tangentPoint.TangentMode == ETangentMode.AUTO)
			{
				tangentVector = Vector3.zero;
				float[] distances = new float[2];
				Vector3 toPrevious = ((PositionPoint)m_pathPoints[LoopIndex(bezierPoint.Index - 1)]).Position - bezierPoint.Position;
				tangentVector += toPrevious.normalized;
				distances[0] = toPrevious.magnitude;
				Vector3 toNext = ((PositionPoint)m_pathPoints[LoopIndex(bezierPoint.Index + 1)]).Position - bezierPoint.Position;
				tangentVector -= toNext.normalized;
				distances[1] = -toNext.magnitude;
				tangentVector.Normalize();
				if (tangentPoint.TangentType == ETangent.LEFT) tangentPoint.transform.position = bezierPoint.Position + tangentVector * distances[0] * 0.5f;
				else if (tangentPoint.TangentType == ETangent.RIGHT) tangentPoint.transform.position = bezierPoint.Position + tangentVector * distances[1] * 0.5f;
			}
			else if (tangentPoint.TangentMode == ETangentMode.LINEAR)
			{
				// LINEAR puts the handle halfway along the straight line to the matching
				// neighbour; handles are moved through their transform because their Position
				// setter ignores AUTO and LINEAR.
				if (tangentPoint.TangentType == ETangent.LEFT)
				{
					tangentVector = ((PositionPoint)m_pathPoints[LoopIndex(bezierPoint.Index - 1)]).Position - bezierPoint.Position;
					tangentPoint.transform.position = bezierPoint.Position + tangentVector * 0.5f;
				}
				else if (tangentPoint.TangentType == ETangent.RIGHT)
				{
					tangentVector = ((PositionPoint)m_pathPoints[LoopIndex(bezierPoint.Index + 1)]).Position - bezierPoint.Position;
					tangentPoint.transform.position = bezierPoint.Position + tangentVector * 0.5f;
				}
			}
		}

		public override PathPoint AddPoint(Vector3 position)
		{
			BezierPoint newWayPoint = (BezierPoint)base.AddPoint(position);
			newWayPoint.transform.position = position;
			newWayPoint.OutTangent.LocalPosition = Vector3.up;
			newWayPoint.InTangent.LocalPosition = -Vector3.up;
			// Base AddPoint appends, so on an open path the new point is always last and takes the
			// else branch below; the very first point gets StartTangenteMode on both handles.
			if (newWayPoint.Index == 0)
			{
				newWayPoint.OutTangent.TangentMode = StartTangenteMode;
				newWayPoint.InTangent.TangentMode = StartTangenteMode;
			}
			if (Looped || newWayPoint.Index > 0)
			{
				// The in handle copies the previous point's out-handle mode, so both inner handles
				// of the new segment agree; on a looped path, point 0's previous is the last
				// point.
				BezierPoint previousWayPoint = (BezierPoint)this[LoopIndex(newWayPoint.Index - 1)];
				newWayPoint.InTangent.TangentMode = previousWayPoint.OutTangent.TangentMode;
				RefreshTangentPosition(newWayPoint, newWayPoint.InTangent);
				RefreshTangentPosition(previousWayPoint, previousWayPoint.OutTangent);
			}
			if (Looped || newWayPoint.Index < m_pathPoints.Count - 1)
			{
				BezierPoint nextWayPoint = (BezierPoint)this[LoopIndex(newWayPoint.Index + 1)];
				newWayPoint.OutTangent.TangentMode = nextWayPoint.InTangent.TangentMode;
				RefreshTangentPosition(newWayPoint, newWayPoint.OutTangent);
				RefreshTangentPosition(nextWayPoint, nextWayPoint.InTangent);
			}
			else
			{
				newWayPoint.OutTangent.TangentMode = StartTangenteMode;
			}
			return newWayPoint;
		}

		public override PathPoint InsertPoint(int index, Vector3 position)
		{
			// The base inserts after the given index; setup then matches AddPoint, except that an
			// out handle with no next point keeps its current mode.
			BezierPoint newWayPoint = (BezierPoint)base.InsertPoint(index, position);
			newWayPoint.transform.position = position;
			newWayPoint.OutTangent.LocalPosition = Vector3.up;
			newWayPoint.InTangent.LocalPosition = -Vector3.up;
			if (newWayPoint.Index == 0)
			{
				newWayPoint.OutTangent.TangentMode = StartTangenteMode;
				newWayPoint.InTangent.TangentMode = StartTangenteMode;
			}
			if (Looped || newWayPoint.Index > 0)
			{
				BezierPoint previousWayPoint = (BezierPoint)this[LoopIndex(newWayPoint.Index - 1)];
				newWayPoint.InTangent.TangentMode = previousWayPoint.OutTangent.TangentMode;
				RefreshTangentPosition(newWayPoint, newWayPoint.InTangent);
				RefreshTangentPosition(previousWayPoint, previousWayPoint.OutTangent);
			}
			if (Looped || newWayPoint.Index < m_pathPoints.Count - 1)
			{
				BezierPoint nextWayPoint = (BezierPoint)this[LoopIndex(newWayPoint.Index + 1)];
				newWayPoint.OutTangent.TangentMode = nextWayPoint.InTangent.TangentMode;
				RefreshTangentPosition(newWayPoint, newWayPoint.OutTangent);
				RefreshTangentPosition(nextWayPoint, nextWayPoint.InTangent);
			}
			return newWayPoint;
		}

		public override void DeletePoint(int index)
		{
			PathPoint bp = m_pathPoints[index];
			DeletePoint(bp);
		}

		public override void DeletePoint(PathPoint point)
		{
			BezierPoint pp = null, np = null;
			// Neighbours are found before RemoveAt because Index searches the list and would no
			// longer find the removed point; an open path of two or fewer points refreshes none.
			if (m_pathPoints.Count > 2 || Looped)
			{
				pp = (BezierPoint)m_pathPoints[LoopIndex(point.Index - 1)];
				np = (BezierPoint)m_pathPoints[LoopIndex(point.Index + 1)];
			}
			m_pathPoints.RemoveAt(point.Index);
			// Reassigning Position runs BezierPoint's setter and so MovePositionPoint, refreshing
			// handles now that the former neighbours are adjacent; this method does not destroy
			// the GameObject.
			if (pp) pp.Position = pp.Position;
			if (np) np.Position = np.Position;
		}
	}
}
