/*
 * Samples a path into LineRenderer points and builds a width curve that shifts a base shape along
 * the line by a ratio, tapered by a second curve.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinePointSetter : MonoBehaviour
{
    public float step;
    public nPath.UnitPath path;
    public LineRenderer line;
    float sum = 0f;

    public AnimationCurve animCurve;
    public AnimationCurve sizeOverLifeTimeCurve;
    public Gradient gradient;
    public List<Vector3> m_point = new List<Vector3>();

    [ContextMenu("InitPoint")]
    void InitPoint()
    {
        m_point = new List<Vector3>();
        line.positionCount = 0;
        sum = 0;
        // Samples at 0, step, 2·step and so on below 1; for example, step 0.25 gives 4 points (0
        // to 0.75). Step must be above zero or the loop never ends.
        while (sum < 1)
        {
            m_point.Add(path.EvaluatePositionAtUnit(sum, nPath.UnitPath.PositionUnits.Normalized));
            sum += step;
        }
        line.positionCount = m_point.Count;
        for (int i = 0; i < m_point.Count; i++)
        {
            line.SetPosition(i, m_point[i]);
        }
    }

    public void SetWidth(float ratio)
    {
        AnimationCurve animcurve = new AnimationCurve();
        AnimationCurve animcurve2 = new AnimationCurve();
        line.widthCurve = new AnimationCurve();
        float i = 0;
        while (i < 1)
        {
            // The increment comes first, so keys start at step and stop once i reaches 1; each key
            // is moved along the curve's time by ratio.
            i += step;
            Keyframe key = new Keyframe();
            key.value = animCurve.Evaluate(i);
            key.time = i + ratio;
            animcurve.AddKey(key);
        }

        i = 0;
        for (int u = 0; u < animcurve.keys.Length; u++)
        {
            // Keys shifted before time 0 are dropped, and the remaining keys are scaled by
            // sizeOverLifeTimeCurve sampled at their own count times step.
            if (animcurve.keys[u].time >= 0)
            {
                Keyframe key = new Keyframe();
                key.value = animcurve.keys[u].value * sizeOverLifeTimeCurve.Evaluate(i * step);
                key.time = animcurve.keys[u].time;
                animcurve2.AddKey(key);
                i++;
            }
        }
        line.widthCurve = animcurve2;
    }
}
