/*
 * Declares a two-member enum, Left and Right, valued 0 and 1.
 */
using UnityEngine;

public enum E_SideToTurn
{
    Left,
    Right
}
