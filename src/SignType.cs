/*
 * Declares a three-member enum, SignA, SignY and SignBounce, valued 0 to 2.
 */
using UnityEngine;

public enum SignType
{
    SignA,
    SignY,
    SignBounce
}
