using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of all buttons of the UI_Gamepad
/// </summary>
public enum ListButton
{
    Submit,
    Cancel,
    StartUI
}
