/*
 * InitDispose arms a lifetime, Update counts scaled time since the object was enabled, and Dispose
 * deactivates it and parents it under PoolManager.Instance.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    private float m_elapsedTime;
    public float m_duration;
    public bool m_canBeDispose;

    private void OnEnable()
    {
        m_elapsedTime = 0;
    }
    public void InitDispose(float duration)
    {
        m_duration = duration;
        m_canBeDispose = true;
    }

    void Update()
    {
        m_elapsedTime += Time.deltaTime;
        // Time counts even while unarmed, so InitDispose(0.5) on an object enabled 2 seconds
        // earlier disposes it on the next Update.
        if(m_canBeDispose && m_elapsedTime >= m_duration)
        {
            Dispose();
        }
    }

    public virtual void Dispose()
    {
        m_elapsedTime = 0;
        m_canBeDispose = false;
        transform.SetParent(PoolManager.Instance.transform);
        gameObject.SetActive(false);
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
