/*
 * Lets callers address a Path in three units: native pos, distance along the curve, or a fraction
 * of its length. It converts between them by linear interpolation in the path's cached tables.
 * MoveTarget uses the fraction form to place a target on the curve, facing its direction of
 * travel.
 */
using UnityEngine;

namespace nPath
{
    public class UnitPath : MonoBehaviour
    {
        [SerializeField]
        public Path m_path;
        [SerializeField]
        private Transform m_target;

        public float MinUnit(PositionUnits units)
        {
            // Distance and fraction both start at 0; only native units start at the path's MinPos.
            if (units == PositionUnits.Normalized)
                return 0f;
            else if (units != PositionUnits.Distance)
                return m_path.MinPos;
            return 0f;
        }

        public float MaxUnit(PositionUnits units)
        {
            if (units == PositionUnits.Normalized)
                return 1;
            if (units == PositionUnits.Distance)
                return m_path.PathLength;
            else
                return m_path.MaxPos;
        }

        public virtual float StandardizeUnit(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits)
                return m_path.StandardizePos(pos);
            if (units == PositionUnits.Distance)
                return m_path.StandardizePathDistance(pos);
            float pathLength = m_path.PathLength;
            if (pathLength < Path.Epsilon) return 0f;
            // Fractions pass through distance, so looping wraps them too: on a looped path of
            // length 10, 1.25 becomes 12.5, then 2.5, then 0.25.
            return m_path.StandardizePathDistance(pos * pathLength) / pathLength;
        }

        public Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units)
        {
            return m_path.EvaluatePosition(ToNativePathUnits(pos, units));
        }

        public Vector3 EvaluateTangentAtUnit(float pos, PositionUnits units)
        {
            return m_path.EvaluateTangent(ToNativePathUnits(pos, units));
        }

        public Quaternion EvaluateOrientationAtUnit(float pos, PositionUnits units)
        {
            return m_path.EvaluateOrientation(ToNativePathUnits(pos, units));
        }

        public float ToNativePathUnits(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits)
                return pos;
            // Reading PathLength here also rebuilds a stale cache, so the tables read below are
            // current.
            if (m_path.DistanceCacheSampleStepsPerSegment < 1 || m_path.PathLength < Path.Epsilon)
                return m_path.MinPos;
            if (units == PositionUnits.Normalized)
                pos *= m_path.PathLength;
            pos = m_path.StandardizePathDistance(pos);
            // Example: length 12 sampled into 61 entries gives a distance step of 0.2, so distance
            // 5 reads entry 25 and fraction 0.5 reads entry 30; the last entry or beyond returns
            // MaxPos.
            float distanceIndex = pos / m_path.CachedDistanceStepSize;
            int nextIndex = Mathf.FloorToInt(distanceIndex);
            if (nextIndex >= m_path.DistanceToPos.Length - 1)
                return m_path.MaxPos;
            float lerp = distanceIndex - nextIndex;
            return m_path.MinPos + Mathf.Lerp(m_path.DistanceToPos[nextIndex], m_path.DistanceToPos[nextIndex + 1], lerp);
        }

        public float FromPathNativeUnits(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits)
                return pos;
            float pathLength = m_path.PathLength;
            if (m_path.DistanceCacheSampleStepsPerSegment < 1 || pathLength < Path.Epsilon)
                return 0f;
            pos = m_path.StandardizePos(pos);
            // Same lookup in reverse: with a pos step of 0.05, pos 1.23 lies 0.6 of the way from
            // entry 24 to entry 25 of PosToDistance.
            float distanceIndex = pos / m_path.CachedPosStepSize;
            int nextIndex = Mathf.FloorToInt(distanceIndex);
            if (nextIndex >= m_path.PosToDistance.Length - 1)
            {
                pos = m_path.PathLength;
            }
            else
            {
                float lerp = distanceIndex - nextIndex;
                pos = Mathf.Lerp(m_path.PosToDistance[nextIndex], m_path.PosToDistance[nextIndex + 1], lerp);
            }
            if (units == PositionUnits.Normalized)
                pos /= pathLength;
            return pos;
        }

        public enum PositionUnits
        {
            PathUnits,
            Distance,
            Normalized
        }

        public void MoveTarget(float ratio)
        {
            // The object's right axis, not its forward axis, is aligned with the tangent; both
            // calls resolve the same fraction to the same pos.
            m_target.right = EvaluateTangentAtUnit(ratio, PositionUnits.Normalized);
            m_target.position = EvaluatePositionAtUnit(ratio, PositionUnits.Normalized);
        }
    }
}
