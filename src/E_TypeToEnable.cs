/*
 * Declares a six-member enum, RotatingCogs through Interactable, valued 0 to 5.
 */
using UnityEngine;

public enum E_TypeToEnable
{
    RotatingCogs,
    SpringScaleFader,
    PositionFader,
    SpringPositionFader,
    RotationElement,
    Interactable
}
