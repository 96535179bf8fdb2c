/*
 * Declares a two-member enum, RepositionPlayer and DontRepositionPlayer, valued 0 and 1.
 */
using UnityEngine;

public enum E_GDTest
{
    RepositionPlayer,
    DontRepositionPlayer
}
