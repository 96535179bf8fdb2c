/*
 * Gives a component two public methods that take spring-shake or 3D-shake data.
 */
using UnityEngine;

public class SetterShake : MonoBehaviour
{
    public void SetSpringShake(SpringShakeData newData)
    {
    }
    
    public void SetShake3D(Shake3DData newData)
    {
    }
}
