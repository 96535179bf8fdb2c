/*
 * Raises its UnityEvent every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;
public class OnEnableTrigger : MonoBehaviour
{
    public UnityEvent OnEnableEvent;
    private void OnEnable()
    {
        OnEnableEvent.Invoke();
    }
}
