/*
 * Base for behaviours tied to a Room. Start subscribes to the room's enter and leave events and to
 * its clip and unclip UnityEvents, and OnDestroy removes those same handlers. Clipping enables the
 * component and the GameObjects of every listed sound emitter; unclipping disables them.
 * Subclasses that override Start call base.Start to keep the subscriptions.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class BehaviourBricks : MonoBehaviour
{
    [SerializeField] public Room roomContainer;
    [SerializeField] public List<nAudio.SoundObjectEmitter> listEmitter;

    protected virtual void Start()
    {
        // Without a room, none of the room hooks is ever called.
        if(roomContainer != null)
        {
            roomContainer.OnEnterRoom += OnEnterRoom;
            roomContainer.OnLeaveRoom += OnLeaveRoom;

            roomContainer.OnRoomToClipUnityEvent.AddListener(OnClipRoom);
            roomContainer.OnRoomToUnClipUnityEvent.AddListener(OnUnClipRoom);
        }
    }

    protected virtual void OnEnterRoom(){}

    protected virtual void OnLeaveRoom(){}

    protected virtual void OnClipRoom()
    {
        enabled = true;
        // listEmitter is iterated without a null check, so it must be assigned.
        for(int i=0;i<listEmitter.Count;i++)
        {
            listEmitter[i].gameObject.SetActive(true);
        }
    }

    protected virtual void OnUnClipRoom()
    {
        enabled = false;
        for(int i=0;i<listEmitter.Count;i++)
        {
            listEmitter[i].gameObject.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        if(roomContainer != null)
        {
            roomContainer.OnEnterRoom -= OnEnterRoom;
            roomContainer.OnLeaveRoom -= OnLeaveRoom;

            roomContainer.OnRoomToClipUnityEvent.RemoveListener(OnClipRoom);
            roomContainer.OnRoomToUnClipUnityEvent.RemoveListener(OnUnClipRoom);
        }
    }

}
