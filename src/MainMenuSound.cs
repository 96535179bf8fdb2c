/*
 * Fires OnMenuActive on every frame in which the CustomButton component is enabled, not just once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenuSound : MonoBehaviour
{
    #region Public
    public CustomButton CustomButton;
    #endregion
    public UnityEvent OnMenuActive;

    public void Update()
    {
        if (CustomButton.enabled)
        {
            OnMenuActive.Invoke();
        }
    }
}
