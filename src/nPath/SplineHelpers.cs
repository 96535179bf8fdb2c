/*
 * Cubic Bezier evaluation for the path segments: p0 and p3 are the segment's points, p1 the out
 * handle of p0 and p2 the in handle of p3; t runs from 0 at p0 to 1 at p3.
 */
using UnityEngine;

namespace nPath
{
	public static class SplineHelpers
	{
		/// <summary>
		/// The point at t: (1-t)^3 p0 + 3(1-t)^2 t p1 + 3(1-t) t^2 p2 + t^3 p3.
		/// </summary>
		public static Vector3 Bezier3(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			t = Mathf.Clamp01(t);
			float u = 1f - t;
			return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
		}

		/// <summary>
		/// The first derivative at t: 3(1-t)^2 (p1-p0) + 6(1-t) t (p2-p1) + 3t^2 (p3-p2).
		/// </summary>
		public static Vector3 BezierTangent3(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			t = Mathf.Clamp01(t);
			float u = 1f - t;
			return 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
		}
	}
}
