/*
 * Lets a component trigger a spring shake or a 3D shake of the main camera. Each method adds a
 * shake element with no target (the camera), passes the data to it on the shared EffectManager's
 * ShakeManager and launches it.
 */
using UnityEngine;

public class SetterShake : MonoBehaviour
{
    public void SetSpringShake(SpringShakeData newData)
    {
        EffectManager.Instance.ShakeManager.m_springShake.InitShake();
        EffectManager.Instance.ShakeManager.m_springShake.SetData(newData);
        EffectManager.Instance.ShakeManager.SpringShake();
    }
    
    public void SetShake3D(Shake3DData newData)
    {
        EffectManager.Instance.ShakeManager.m_shake3D.InitShake();
        EffectManager.Instance.ShakeManager.m_shake3D.SetData(newData);
        EffectManager.Instance.ShakeManager.Shake3D();
    }
}
