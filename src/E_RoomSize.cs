/*
 * Declares a two-member enum, MinToMax and MaxToMin, valued 0 and 1.
 */
using UnityEngine;

public enum E_RoomSize
{
    MinToMax,
    MaxToMin
}
