using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// TriggerActivationEffects is Invisible trigger what have a option for expand new Trigger (OnEnter, OnStay , OnExit )
/// </summary>
public class TriggerActivationEffects : MonoBehaviour
{
    #region Fields

    [SerializeField] private UnityEvent OnEnterTrigger;
    [SerializeField] private UnityEvent OnStayTrigger;
    [SerializeField] private UnityEvent OnExitTrigger;

    #endregion

    #region Methods

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
            OnEnterTrigger?.Invoke();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
            OnStayTrigger?.Invoke();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
            OnExitTrigger?.Invoke();
    }
    #endregion
}
