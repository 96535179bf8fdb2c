/*
 * Declares a four-member enum with None first, so its default value is None.
 */
using UnityEngine;

public enum E_UniversType
{
    None,
    Univers_Tuto,
    Univers_Asleep,
    Univers_Awake
}
