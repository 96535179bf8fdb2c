/*
 * Lets a component trigger a spring shake or a 3D shake. Each method passes the data to the
 * matching shake on the shared EffectManager's ShakeManager before launching it.
 */
using UnityEngine;

public class SetterShake : MonoBehaviour
{
    public void SetSpringShake(SpringShakeData newData)
    {
        EffectManager.Instance.ShakeManager.m_springShake.SetData(newData);
        EffectManager.Instance.ShakeManager.SpringShake();
    }
    
    public void SetShake3D(Shake3DData newData)
    {
        EffectManager.Instance.ShakeManager.m_shake3D.SetData(newData);
        EffectManager.Instance.ShakeManager.Shake3D();
    }
}
