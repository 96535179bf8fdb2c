/*
 * Offsets each shaken object along one axis by a spring curve scaled by Intensity, and ends each
 * element when its timer reaches Duration.
 */
using UnityEngine;

public class SpringShake : Shake
{
    private Vector3 m_offset = Vector3.zero;
    private Vector3 m_newPosition;

    public void SetData(SpringShakeData newData)
    {
        m_elements[m_indexCurrentShake].data = newData;
    }
    protected override void Update()
    {
        base.Update();

        for (int i = m_elements.Count - 1; i >= 0; i--)
        {
            if (m_elements[i].m_elapsedTime >= m_elements[i].data.Duration)
            {
                EndShake(m_elements.IndexOf(m_elements[i]));
                continue;
            }

            // The element's data must be a SpringShakeData, or this cast throws.
            SpringShakeData thisdata = (SpringShakeData)m_elements[i].data;
            m_elements[i].m_ratio = m_elements[i].m_elapsedTime / m_elements[i].data.Duration;
            m_offset = Vector3.zero;

            if (thisdata.SpringShakeType == E_SpringShakeType.Horizontal)
            {
                // ratio times Duration equals the elapsed time, so the curve is read in seconds.
                // Example: Duration 0.5 and elapsed 0.25 read the curve at 0.25.
                m_offset.x = thisdata.SpringCurve.Evaluate(m_elements[i].m_ratio * thisdata.Duration) * thisdata.Intensity;
            }
            else
            {
                m_offset.y = thisdata.SpringCurve.Evaluate(m_elements[i].m_ratio * thisdata.Duration) * thisdata.Intensity;
            }


            // Only the chosen axis is written; the other stays at zero.
            m_newPosition = m_offset;
            m_newPosition.z = 0;
            m_elements[i].m_objectToShake.localPosition = m_elements[i].m_originPos + m_newPosition;
        }
    }

    public override void EndShake(int indexShakeElement)
    {

        base.EndShake(indexShakeElement);
        m_offset = Vector3.zero;
    }
}
