/*
 * Declares a two-member enum, Forward and Reverse, valued 0 and 1.
 */
using UnityEngine;

public enum BloomFaderMode
{
    Forward,
    Reverse
}
