/*
 * Base for fader components; by default, resetting a fader only disables it, and subclasses also
 * restore their start state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Faders : MonoBehaviour
{
    [SerializeField] protected bool m_canBeResetOnLevelSwitch;
    [SerializeField] protected System.Action OnResetLevel;
    [SerializeField] public Room roomReset;
    public virtual void ResetFader()
    {
        this.enabled = false;
    }
}
