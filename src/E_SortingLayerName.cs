using UnityEngine;

/*
* Enum for the sorting layer of the objects.
*/

public enum E_SortingLayerName 
{
    None,
    Background_4,
    Background_3,
    Background_2,
    Background_1,
    Fog,
    Fog_2,
    Fog_porte,
    Light,
    Particle,
    Default,
    Midground, 
    Player,
    Foreground_1,
    Foreground_2,
    Foreground_3,
    Foreground_black
}
