/*
 * Forwards zoom in/out or spring zoom data from a component to the shared EffectManager's
 * ZoomManager.
 */
using UnityEngine;

public class SetterZoom : MonoBehaviour
{
    public void SetZoomInOut(ZoomInOutData newData)
    {
        EffectManager.Instance.ZoomManager.ZoomInOut(newData);
    }
    public void SetSpringZoom(SpringZoomData newData)
    {
        EffectManager.Instance.ZoomManager.SpringZoom(newData);
    }
}
