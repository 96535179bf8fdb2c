/*
 * Slider that raises OnSelected when selected, and whose OnModifySlider stores the current value
 * in PlayerPrefs under dataName.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using com.brirorex.spear;
using UnityEngine.EventSystems;

public class CustomSlider : Slider
{
    public string dataName;
    public UnityEvent OnSelected;

    public void OnModifySlider()
    {
        PlayerPrefs.SetFloat(dataName, value);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        OnSelected?.Invoke();
    }
}
