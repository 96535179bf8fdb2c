/*
 * Turns on every listed cog when enabled, then disables itself, so it acts once per enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotatingCogEnabler : MonoBehaviour
{
    [SerializeField]
    List<RotatingCogs> rotatingCogs;

    private void OnEnable()
    {
        for (int i = 0; i < rotatingCogs.Count; i++)
        {
            rotatingCogs[i].enabled = true;
        }
        enabled = false;
    }
}
