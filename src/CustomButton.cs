/*
 * Button that raises OnSelected after the base selection handling each time it becomes selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CustomButton : Button
{
    [SerializeField]
    public UnityEvent OnSelected;

    public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        base.OnSelect(eventData);
        OnSelected?.Invoke();
    }
}
