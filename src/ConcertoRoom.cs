/*
 * Runs a cinematic room: InitCinematic puts the player in concerto action and sets the animator
 * flag, EndCinematic raises a static event, and TeleportRoomOnActivation shifts player and camera
 * by the room's offset before moving the room to m_positionLevel3.
 */
using UnityEngine;
using System;
using Rewired;

public class ConcertoRoom : MonoBehaviour
{
    [SerializeField] private Animator m_animator;
    [SerializeField] public Vector2 m_positionLevel2;
    [SerializeField] public Vector2 m_positionLevel3;
    [SerializeField] private Transform m_concertoRoom;

    private string m_boolEndCinematic = "endCinematic";

    /// <summary>
    /// Static, so subscribers hear EndCinematic from every instance; EndCinematic does nothing when
    /// no one has subscribed.
    /// </summary>
    public static event Action OnEndCinematicEvent;

    public void InitCinematic()
    {
        GameManager.Instance.Player.SetActionConcerto();
        if (m_animator != null)
        {
            m_animator.SetBool(m_boolEndCinematic, true);
        }
    }

    public void EndCinematic()
    {
        if (OnEndCinematicEvent != null)
        {
            OnEndCinematicEvent();
        }
    }

    public void TeleportRoomOnActivation()
    {
        ////// TELEPORT PLAYER
        Vector3 diff = (Vector3)m_positionLevel3 - m_concertoRoom.localPosition;
        // Moves the player by the offset from the room's local position to m_positionLevel3, so
        // the player stays aligned with the room once the room is moved there below.
        GameManager.Instance.Player.transform.position = GameManager.Instance.Player.transform.position + diff;
        
        ////// TELEPORT CAMERA TO PLAYER
        GameManager.Instance.MainCamera.transform.position = new Vector3(GameManager.Instance.Player.transform.position.x, GameManager.Instance.Player.transform.position.y, GameManager.Instance.MainCamera.transform.position.z);

        TeleportRoomToLevel2();
    }

    public void TeleportRoomToLevel2()
    {
        m_concertoRoom.localPosition = m_positionLevel3;
    }

    public void TeleportRoomToLevel3()
    {
        m_concertoRoom.localPosition = m_positionLevel2;
    }
}
