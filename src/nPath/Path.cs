/*
 * Base for a path component: keeps the ordered point list and addresses the curve by a native pos,
 * in which whole number k is point k and the fraction runs along the segment after it. Subclasses
 * supply the range, evaluation and sampling density. This class turns them into two lookup tables,
 * pos to arc length and arc length to pos, which PathLength builds through ResamplePath only when
 * they are missing or the sample count has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace nPath
{
	public abstract class Path : MonoBehaviour
	{
		[HideInInspector]
		[SerializeField]
		public List<PathPoint> m_pathPoints;
		/// <summary>
		/// Samples per segment for the distance tables; BezierPath reports it as
		/// DistanceCacheSampleStepsPerSegment.
		/// </summary>
		[Range(1,100)]public int m_Resolution = 20;
		private float m_PathLength;
		protected bool m_Looped;
		/// <summary>
		/// DistanceToPos entry i holds the pos offset at distance i times the distance step;
		/// PosToDistance holds the arc length at pos i times the pos step.
		/// </summary>
		private float[] m_DistanceToPos;
		private float[] m_PosToDistance;
		private int m_CachedSampleSteps;
		private float m_cachedPosStepSize;
		private float m_cachedDistanceStepSize;
		public AppearancePath m_AppearancePath = new AppearancePath();

		/// <summary>
		/// Tolerance for snapping a pos onto a point and for treating the end of a loop as its
		/// start.
		/// </summary>
		public static float Epsilon = 0.0001f;

		[SerializeField]PathPoint pathPointPrefab;
		public PathPoint this[int i] { get => m_pathPoints[i]; set => m_pathPoints[i] = value; }
		public abstract float	MinPos							{ get; }
		public abstract float	MaxPos							{ get; }
		public float			PathLength
		{
			get
			{
				if (DistanceCacheSampleStepsPerSegment < 1) return 0f;
				if (!DistanceCacheIsValid()) ResamplePath(DistanceCacheSampleStepsPerSegment);
				return m_PathLength;
			}
		}
		public virtual bool		Looped							{ get { return m_Looped; } set { m_Looped = value; } }
		public float[]			DistanceToPos					{ get { return m_DistanceToPos; } }
		public float[]			PosToDistance					{ get { return m_PosToDistance; } }
		public int				CachedSampleSteps				{ get { return m_CachedSampleSteps; } }
		public float			CachedPosStepSize				{ get { return m_cachedPosStepSize; } }
		public float			CachedDistanceStepSize			{ get { return m_cachedDistanceStepSize; } }
		public abstract int		DistanceCacheSampleStepsPerSegment		{ get; }

		/// <summary>
		/// Looped paths wrap: with MaxPos 4, -0.5 becomes 3.5 and 3.99995 becomes 0; open paths
		/// clamp to 0..MaxPos.
		/// </summary>
		public virtual float StandardizePos(float pos)
		{
			if (MaxPos == 0f) return 0f;

			if (Looped)
			{
				pos %= MaxPos;
				if (pos < 0f) pos += MaxPos;
				if (pos > MaxPos - Epsilon) return 0f;
			}
			else
			{
				return Mathf.Clamp(pos, 0f, MaxPos);
			}
			return pos;
		}

		public float StandardizePathDistance(float distance)
		{
			float pathLength = PathLength;
			if (pathLength < 0.00001f) return 0f;

			if (Looped)
			{
				distance %= pathLength;
				if (distance < 0f) distance += pathLength;
			}
			return Mathf.Clamp(distance, 0f, pathLength);
		}

		public virtual void InvalidateDistanceCache()
		{
			m_DistanceToPos = null;
			m_PosToDistance = null;
			m_CachedSampleSteps = 0;
			m_PathLength = 0f;
		}

		/// <summary>
		/// A path with MaxPos equal to MinPos counts as valid without tables, so PathLength skips
		/// resampling it.
		/// </summary>
		public bool DistanceCacheIsValid()
		{
			return MaxPos == MinPos || (m_DistanceToPos != null && m_PosToDistance != null && m_CachedSampleSteps == DistanceCacheSampleStepsPerSegment && m_CachedSampleSteps > 0);
		}
		
		/// <summary>
		/// Returns the standardized pos for the caller to subtract indexA from. Within Epsilon of a
		/// whole number, both indices name that point, with index Count mapped to 0; otherwise they
		/// are floor and ceiling, with indexB wrapped to 0 on a loop's closing segment.
		/// </summary>
		public float GetBoundingIndices(float pos, out int indexA, out int indexB)
		{
			pos = StandardizePos(pos);
			int rounded = Mathf.RoundToInt(pos);
			if (Mathf.Abs(pos - rounded) < Epsilon)
			{
				indexA = indexB = (rounded == m_pathPoints.Count) ? 0 : rounded;
			}
			else
			{
				indexA = Mathf.FloorToInt(pos);
				if (indexA >= m_pathPoints.Count)
				{
					pos -= MaxPos;
					indexA = 0;
				}
				indexB = Mathf.CeilToInt(pos);
				if (indexB >= m_pathPoints.Count) indexB = 0;
			}
			return pos;
		}

		public abstract Vector3		EvaluatePosition(float pos);
		public abstract Vector3		EvaluateTangent(float pos);
		public abstract Quaternion	EvaluateOrientation(float pos);
		private void ResamplePath(int stepsPerSegment)
		{
			InvalidateDistanceCache();
			// Figure total sample count. (cubic segments)
			float minPos = MinPos;
			float maxPos = MaxPos;
			float posStepSize = 1f / Mathf.Max(1, stepsPerSegment);

			// Example: MaxPos 3 and 20 steps give a pos step of 0.05 and 61 samples, one per step
			// including both ends.
			int cacheSteps = Mathf.RoundToInt( (maxPos - minPos) / posStepSize) + 1;

			m_PosToDistance = new float[cacheSteps];
			m_CachedSampleSteps = stepsPerSegment;
			m_cachedPosStepSize = posStepSize;

			// Loop to find pos/distance data points
			// These will be used to find directly distance based on a pos later
			Vector3 lastPos = EvaluatePosition(0f);
			m_PosToDistance[0] = 0f;
			float pos = minPos;

			for (int i = 1; i < cacheSteps; ++i)
			{
				pos += posStepSize;

				Vector3 newPos = EvaluatePosition(pos);
				float distance = Vector3.Distance(lastPos, newPos);

				m_PathLength += distance;
				lastPos = newPos;
				m_PosToDistance[i] = m_PathLength;
			}

			// Loop to create distance to pos lookup (inverse of distanceToPosition)
			m_DistanceToPos = new float[cacheSteps];
			m_DistanceToPos[0] = 0f;

			if (cacheSteps > 1)
			{
				// Using the previous per-segment distance data, create a new lookup table
				// which is spaced out by distance, rather than position.
				float distanceStepSize = m_PathLength / (cacheSteps - 1);
				m_cachedDistanceStepSize = distanceStepSize;
				
				float distanceTraveled = 0f;
				int lastPosMarker = 1;

				// Each target distance moves the marker forward to the first sample at or past it,
				// then interpolates from the previous sample: with pos step 0.05, samples 4 and 5
				// at 1.0 and 1.5, and target 1.2, the fraction is 0.4 and the pos is 0.05 × 4.4 =
				// 0.22. Targets only grow, so the marker never moves back.
				for (int i = 1; i < cacheSteps; ++i)
				{
					distanceTraveled += distanceStepSize;
					float posDist = m_PosToDistance[lastPosMarker];

					// Figure out where the desired distance lies along the pos->
					while (posDist < distanceTraveled && lastPosMarker < cacheSteps - 1)
					{
						posDist = m_PosToDistance[++lastPosMarker];
					}

					// Get distance between last and current distance marker
					float lastDist = m_PosToDistance[lastPosMarker - 1];
					float distanceRange = (posDist - lastDist);

					// How far along that distance are we?
					float rangeLerp = distanceRange > 0f ? (distanceTraveled - lastDist) / distanceRange : 0f;

					// Convert range lerp to pos
					m_DistanceToPos[i] = m_cachedPosStepSize * (rangeLerp + lastPosMarker - 1);
				}
			}
		}

		public virtual PathPoint AddPoint(Vector3 position)
		{
			PathPoint newPoint = Instantiate(pathPointPrefab, transform);
			m_pathPoints.Add(newPoint);
			return newPoint;
		}

		public virtual PathPoint InsertPoint(int index, Vector3 position)
		{
			PathPoint newPoint = Instantiate(pathPointPrefab, transform);
			// Inserted after the given index: index 1 puts the new point at 2.
			m_pathPoints.Insert(index + 1, newPoint);
			return newPoint;
		}

		#region Deletion
		public abstract void DeletePoint(int index);

		public abstract void DeletePoint(PathPoint point);
		#endregion
		public int GetIndex(PathPoint pathPoint)
		{
			// Linear scan by reference; returns -1 when the point is not in the list.
			for (int i = 0; i < m_pathPoints.Count; i++) if (pathPoint == m_pathPoints[i]) return i;
			return -1;
		}

		[Serializable]
		public class AppearancePath
		{
			public Color m_pathColor = Color.green;
			public Color m_inactivePathColor = Color.gray;
			public Color m_selectedSegmentCol = Color.yellow;
			[Range(0f, 10f)]public float m_width = 2f;
		}
	}
}
