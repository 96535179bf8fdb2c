/*
 * Declares a two-member enum, NormalSense and ReverseSense, valued 0 and 1.
 */
using UnityEngine;

public enum ChromaticAberrationMode
{
    NormalSense,
    ReverseSense
}
