/*
 * Keeps a list of shake elements, each pairing a transform with its original local position and
 * rotation, its own timer and its data. InitShake adds an element and makes it current, so SetData
 * and StartShake act on it. StartShake records the origin, and subclasses move the object in
 * Update while the base Update advances every element's timer. EndShake restores the origin and
 * removes the element, and the component disables itself when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Shake : MonoBehaviour
{
    protected Transform m_cameraTransform;

    [SerializeField] protected List<ShakeElement> m_elements = new List<ShakeElement>();
    protected int m_indexCurrentShake;

    public void InitShake(Transform newObjectToShake = null)
    {
        //Set default elements
        ShakeElement element = new ShakeElement();
        element.m_objectToShake = newObjectToShake;
        
        // Keeps one element per transform: an existing shake of the same object is ended, and its
        // position restored, before the new one is added.
        CheckifObjectisShaking(newObjectToShake);
        //Add element to the List of elements

        m_elements.Add(element);

        //Set the index
        m_indexCurrentShake = m_elements.IndexOf(element);

    }

    protected void Start()
    {
        m_cameraTransform = Camera.main.transform;

        enabled = false;
    }

    protected virtual void Update()
    {

        for (int i = m_elements.Count - 1; i >= 0; i--)
        {
            m_elements[i].m_elapsedTime += Time.deltaTime;
        }
     
    }

    public void StartShake()
    {

        m_elements[m_indexCurrentShake].m_elapsedTime = 0;


        if (m_elements[m_indexCurrentShake].m_objectToShake == null)
        {
            // A shake with no target shakes the main camera's transform.
            m_elements[m_indexCurrentShake].m_objectToShake = m_cameraTransform;
        }

        m_elements[m_indexCurrentShake].m_originPos = m_elements[m_indexCurrentShake].m_objectToShake.localPosition;
        m_elements[m_indexCurrentShake].m_originRot = m_elements[m_indexCurrentShake].m_objectToShake.localRotation;

        // When the ShakeScreen player setting is 1, camera shakes are dropped at once: the element
        // is ended right after its origin is stored.
        if (m_elements[m_indexCurrentShake].m_objectToShake == m_cameraTransform && PlayerPrefs.GetInt("ShakeScreen") == 1)
        {
            EndShake(m_indexCurrentShake);
            return;
        }

    }

    public virtual void EndShake(int indexShakeElement)
    {
        ResetObjectToShake(indexShakeElement);

        m_elements[indexShakeElement].m_objectToShake = null;
        // RemoveAt shifts later elements down, so any index held for them, m_indexCurrentShake
        // included, then points one place lower.
        m_elements.RemoveAt(indexShakeElement);

        if (m_elements.Count == 0)
        {
            enabled = false;
        }
    }

    public void ResetObjectToShake(int indexShakeElementToReset)
    {
        if (m_elements[indexShakeElementToReset].m_objectToShake == null)
        {
            return;
        }

        m_elements[indexShakeElementToReset].m_objectToShake.localPosition = m_elements[indexShakeElementToReset].m_originPos;
        m_elements[indexShakeElementToReset].m_objectToShake.localRotation = m_elements[indexShakeElementToReset].m_originRot;
    }

    public void CheckifObjectisShaking(Transform newObjectToShake)
    {
        for (int j = 0; j < m_elements.Count; j++)
        {
            if (m_elements[j].m_objectToShake == newObjectToShake)
            {
                EndShake(j);
                return; 
            }
        }
    }
}

[Serializable]
public class ShakeElement
{
    public Transform m_objectToShake = null;
    public Vector3 m_originPos = Vector3.zero;
    public Quaternion m_originRot = Quaternion.identity;
    public float m_elapsedTime;
    public float m_ratio;
    public ShakeData data;

    public ShakeElement()
    { 

    }
}
