/*
 * Jitters each shaken object every frame to a random point within Intensity of its origin, and
 * ends each element once its timer reaches Duration.
 */
using UnityEngine;

public class Shake3D : Shake
{
    public void SetData(Shake3DData newData)
    {
        m_elements[m_indexCurrentShake].data = newData;
    }
    protected override void Update()
    {
        base.Update();
        // Walks backwards so that removals made by EndShake do not skip an element.
        for (int i = m_elements.Count - 1; i >= 0; i--)
        {


            m_elements[i].m_objectToShake.localPosition = m_elements[i].m_originPos + (Random.insideUnitSphere *
               m_elements[i].data.Intensity);


            if (m_elements[i].m_elapsedTime >= m_elements[i].data.Duration)
            {
                EndShake(m_elements.IndexOf(m_elements[i]));
            }
        }
    }
}
