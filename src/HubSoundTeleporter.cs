/*
 * Lets a sound follow the main camera. SaveCameraPosition parents this object to the camera, and
 * Update then copies its world position into soundObject every frame. Teleporter returns it to the
 * parent recorded in Awake.
 */
using UnityEngine;
using nAudio;

public class HubSoundTeleporter : MonoBehaviour
{
    #region Pro
    float cameraPosX;
    #endregion
    public SoundObject soundObject;
    public Transform initialParent;              

    
    void Awake()
    {
        initialParent = transform.parent;
    }
    public void SaveCameraPosition()
    {        
        transform.parent = Camera.main.transform;
        transform.localPosition = Vector3.zero;
    }
    public void Teleporter()
    {
        transform.parent = initialParent;
    }
    public void Update()
    {
        if( transform.parent == Camera.main.transform)
        {
            soundObject.Position = transform.position;
        }        
    }
}
