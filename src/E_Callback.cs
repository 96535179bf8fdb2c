using UnityEngine;

public enum E_Callback
{
    Activate,
    Deactivate,
    Appear,
    Disapear
}
