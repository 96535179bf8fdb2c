/*
 * Declares a three-member enum, Horizontal, Vertical and Both, valued 0 to 2.
 */
using UnityEngine;

public enum E_RoomOrientation
{
    Horizontal,
    Vertical,
    Both
}
