/*
 * Base for timed effects. Start disables the component so Update only runs once something enables
 * it, Update adds scaled frame time to m_elapsedTime, and EndEffect disables the component again.
 */
using UnityEngine;

/// <summary>
/// Contains all visual effects that don't exist in Unity
/// </summary>

public class OtherEffects : MonoBehaviour
{
    protected float m_elapsedTime;
    protected float m_ratio;
    
    protected virtual void Start()
    {
        enabled = false;
    }

    protected virtual void Update()
    {
        m_elapsedTime += Time.deltaTime;
    }

    public virtual void StartEffect()
    {
    }
    public virtual void EndEffect()
    {
        enabled = false;
    }  
}
