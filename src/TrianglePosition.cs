/*
 * Declares a four-member enum, LEFT, UP, RIGHT and DOWN, valued 0 to 3.
 */
using UnityEngine;

public enum TrianglePosition
{
    LEFT,
    UP,
    RIGHT,
    DOWN
}
