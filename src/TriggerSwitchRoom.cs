/*
 * Switches rooms when the player crosses this trigger. Each enter or exit works out the travel
 * direction from the player's side of the trigger and picks the matching SwitchRoomInfos entry. If
 * that room is not already current, it raises the static OnSwitchRoom with the room and
 * m_zoomLevel, then calls the room's SetRoom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// TriggerSwitchRoom is invisible trigger to know new room and call SetRoom() to new room after to pass trigger
/// </summary>
public class TriggerSwitchRoom : MonoBehaviour
{

    #region Actions/Events

    public static event Action<Room, float> OnSwitchRoom;

    #endregion

    #region Methods

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Exits during a teleport are ignored, but enters are still handled.
        if (GameManager.Instance.Player.m_isTeleporting)
            return;
        // On exit, a player to the right of the trigger counts as Right; on enter, a player to the
        // left does. Both cases mean the player is moving rightward.
        m_horizontalCheckLeft = collision.transform.position.x > transform.position.x;
        SwitchRoom(collision);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        m_horizontalCheckLeft = collision.transform.position.x < transform.position.x;
        SwitchRoom(collision);
    }

    private void SwitchRoom(Collider2D collision)
    {
        if (collision.CompareTag(m_playerTag))
        {
            SwitchRoomInfos switchRoomInfos = null;
            E_ExitType exitType;

            if (m_horizontalCheckLeft)
                exitType = E_ExitType.Right;
            else
                exitType = E_ExitType.Left;

            // The last entry with a matching type wins, and an entry is needed for each exit type
            // the player can reach.
            for (int i = 0; i < m_switchRoomInfos.Count; i++)
            {
                if (exitType == m_switchRoomInfos[i].ExitType)
                    switchRoomInfos = m_switchRoomInfos[i];
            }

            if (RoomManager.Instance.m_currentRoom != switchRoomInfos.NextRoom)
            {
                OnSwitchRoom?.Invoke(switchRoomInfos.NextRoom, m_zoomLevel);
            }
            switchRoomInfos.NextRoom.SetRoom();
        }
    }
    #endregion

    #region Fields

    [SerializeField] private List<SwitchRoomInfos> m_switchRoomInfos = new List<SwitchRoomInfos>();

    private string m_playerTag = "Player";
    
    private bool  m_horizontalCheckLeft;

    public enum E_ExitType
    {Left ,Right};

    [SerializeField] private float m_zoomLevel = 10f;

    #endregion
}
