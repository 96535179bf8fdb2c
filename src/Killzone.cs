/*
 * Any collider entering this trigger raises the static OnDeadZone event; no tag is checked.
 */
using System;
using UnityEngine;

public class Killzone : MonoBehaviour
{
    public static event Action OnDeadZone;

    private void OnTriggerEnter2D(Collider2D other)
    {
        DeathPlayer();
    }

    protected virtual void DeathPlayer()
    {
        OnDeadZone?.Invoke();
    }

}
