/*
 * Declares a two-member enum, Horizontal and Vertical, valued 0 and 1.
 */
using UnityEngine;

public enum E_TypeRail
{
    Horizontal,
    Vertical
}
