/*
 * Declares a two-member enum, Once and Several, valued 0 and 1.
 */
using UnityEngine;

public enum InteractOptions
{
    Once,
    Several
}
