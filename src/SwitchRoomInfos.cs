using System;
using UnityEngine;

/// <summary>
///SwitchRoomInfos contain info to know next room at specific location
/// </summary>
[Serializable]
public class SwitchRoomInfos
{
    #region Fields

    [SerializeField] private TriggerSwitchRoom.E_ExitType _exitType;
    [SerializeField] private Room _nextRoom;

    #endregion

    #region Getters/Setters

    public TriggerSwitchRoom.E_ExitType ExitType  { get { return _exitType; } }
    public Room NextRoom { get { return _nextRoom; } }

    #endregion
}
