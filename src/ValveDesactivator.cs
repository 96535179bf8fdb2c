/*
 * Calling DisableAll sets enabled to false on every SpringPositionFader in the public list. A null
 * entry throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValveDesactivator : MonoBehaviour
{
    public List<SpringPositionFader> m_SpringPositionFaders = new List<SpringPositionFader>();
    public void DisableAll()
    {
        for (int i = 0; i < m_SpringPositionFaders.Count; i++)
        {
            m_SpringPositionFaders[i].enabled = false;
        }
    }
}
