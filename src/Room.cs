/*
 * Holds one room's bounds, child containers and the rooms next to it, and moves the game into it.
 * SetRoom fires leave callbacks on RoomManager's current room and enter callbacks on this one. It
 * then makes this room current and asks RoomManager to reclip, which shows this room and its next
 * rooms and hides the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Room contain boundaries and next rooms and display at editor room's boundaries
/// </summary>
public class Room : MonoBehaviour
{
    #region Fields

    [Header("Boundaries")]
    [SerializeField] private Vector2 _minBound;
    [SerializeField] private Vector2 _maxBound;

    [Header("Boundaries Editor")]
    [SerializeField] private Vector2 _offsetBoundaries;
    [Header("Color Boundaries Editor")]
    [SerializeField] private Color _colorHandle = Color.red;

    /// <summary>
    /// RoomManager.ClipRoom reads these rooms; an entry without a Room component is skipped when
    /// rooms are shown.
    /// </summary>
    [Header("Next Rooms")]
    [SerializeField] private List<GameObject> _nextRooms;

    [Header("Room Children")]
    [SerializeField] private Transform _containerMask;
    [SerializeField] private Transform _containerLDBricks;
    [SerializeField] private Transform _containerGraphicVisual;
    [SerializeField] private GameObject _container3D;

    /// <summary>
    /// ClipRoom fires these events on every call for each room it shows or hides, even when the
    /// room is already in that state.
    /// </summary>
    public UnityEvent OnRoomToClipUnityEvent;
    public UnityEvent OnRoomToUnClipUnityEvent;
    public UnityEvent OnEnterRoomUnityEvent;
    public UnityEvent OnLeaveRoomUnityEvent;

    [SerializeField] Faders[] m_faderInRoom;
    [SerializeField] private bool m_resetFaderInsideThisRoom = false;
    #endregion

    #region Getters/Setters

    public Vector2 MinBound
    {

        get
        {
            return _minBound;
        }
    }

    public Vector2 MaxBound
    {

        get
        {
            return _maxBound;
        }
    }

    public Color ColorHandle
    {
        get { return _colorHandle; }
    }

    public Vector2 OffsetBoundaries
    {
        get { return _offsetBoundaries; }
    }

    public List<GameObject> NextRooms
    {
        get { return _nextRooms; }
    }

    public Transform ContainerMask
    {
        get { return _containerMask; }
    }

    public Transform ContainerLDBricks
    {
        get { return _containerLDBricks; }
    }

    /// <summary>
    /// ClipRoom calls SetActive on this container for each room in RoomManager's list, so it must
    /// be assigned.
    /// </summary>
    public Transform ContainerGraphicVisual
    {
        get { return _containerGraphicVisual; }
        set { _containerGraphicVisual = value; }
    }

    public GameObject Container3D
    {
        get { return _container3D; }
    }

    #endregion

    #region Actions

    public event Action OnEnterRoom;
    public event Action OnLeaveRoom;

    // Set this room to currentRoom and clip it
    public void SetRoom(bool forceReset = false)
    {
        // Without forceReset, entering the room that is already current does nothing. With
        // forceReset, that room gets leave and then enter callbacks and is reclipped.
        if (!forceReset && RoomManager.Instance.m_currentRoom == this)
            return;

        // RoomManager's current room must already be set, because its events fire before it is
        // replaced.
        RoomManager.Instance.m_currentRoom.OnLeaveRoom?.Invoke();
        RoomManager.Instance.m_currentRoom.OnLeaveRoomUnityEvent?.Invoke();

        if (forceReset || RoomManager.Instance.m_currentRoom != this)
        {
            OnEnterRoom?.Invoke();
            OnEnterRoomUnityEvent?.Invoke();
        }

        RoomManager.Instance.m_currentRoom = this;
        RoomManager.Instance.ClipRoom();
    }

    public void ResetAllFader()
    {
        // Faders are reset only in rooms that opt in through m_resetFaderInsideThisRoom.
        if (!m_resetFaderInsideThisRoom)
            return;

        for (int i = 0; i < m_faderInRoom.Length; i++)
        {
            m_faderInRoom[i].ResetFader();
        }
    }

    public void OnValidate()
    {
    }

    #endregion
}
