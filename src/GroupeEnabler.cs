/*
 * Enables a list of behaviours, then disables itself, so each later enable repeats the burst. The
 * list is gathered in the editor and holds every behaviour of the chosen type on this object or
 * its children.
 */
using System.Collections.Generic;
using UnityEngine;
public class GroupeEnabler : MonoBehaviour
{
    [SerializeField] E_TypeToEnable m_typeToEnable;

    [SerializeField] private List<MonoBehaviour> m_elements;

    private void OnEnable()
    {
        foreach (MonoBehaviour element in m_elements)
        {
            element.enabled = true;
        }
        this.enabled = false;
    }

    private void OnValidate()
    {
        m_elements.Clear();
        Object[] monoBehaviours = FindObjectsOfType(System.Type.GetType(m_typeToEnable.ToString()));
        foreach (MonoBehaviour behaviour in monoBehaviours)
        {
            if (behaviour.transform.IsChildOf(this.transform))
            {
                m_elements.Add(behaviour);
            }
        }
    }
}
