/*
 * Selectable that steps through a list of labelled options with the horizontal axis while it is
 * the selected object. Each step runs the option's event, shows its text, raises OnChangerValue
 * and saves the index in PlayerPrefs. After a step, input is locked until the stick goes back to 0
 * or durationBeforeInput has passed, so holding the stick repeats at a fixed rate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Rewired;
using com.brirorex.spear;

[Serializable]
public class SelectionElement
{
    /// <summary>
    /// Text shown in m_text when this option becomes active.
    /// </summary>
    public string m_newText;
    public UnityEvent OnSelect;
}
public class HorizontalSelection : Selectable
{

    private Player m_playerRewired;

    [SerializeField, ActionIdProperty(typeof(RewiredConsts.Action))]
    private int m_horizontalStick;
    [SerializeField, ActionIdProperty(typeof(RewiredConsts.Action))]
    private int m_verticalStick;

    public string dataName;

    [SerializeField]
    private Text m_text;

    [SerializeField]
    private List<SelectionElement> elements;

    private int index;

    private float elapsedTime;

    [SerializeField]
    private float durationBeforeInput;

    [SerializeField]
    private UnityEvent OnChangerValue;

    [SerializeField]
    private UnityEvent OnSelectElement;

    private bool canReceiveInput;

    public float HorizontalStick => m_playerRewired.GetAxis(m_horizontalStick);
    public float VerticalStick => m_playerRewired.GetAxis(m_verticalStick);
    protected override void OnEnable()
    {
        base.OnEnable();
        m_playerRewired = GameManager.Instance.m_playerRewired;
        elapsedTime = 0;
    }
    void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            return;
        
        elapsedTime += Time.deltaTime;

        // Example: with durationBeforeInput at 0.3, holding the stick steps every 0.3 seconds,
        // while letting go unlocks input at once.
        if (elapsedTime >= durationBeforeInput || HorizontalStick == 0)
            canReceiveInput = true;
        

        if (canReceiveInput)
        {
            // Needs a horizontal push past 0.5 either way while the vertical axis stays within
            // 0.5, so diagonal pushes do not change the option.
            if (HorizontalStick > 0.5f || HorizontalStick < -0.5f)
            {
                if (VerticalStick < 0.5f && VerticalStick > -0.5f)
                {
                    SwitchSelection();
                }
            }
        }

    }

    private void SwitchSelection()
    {
        index++;
        // Both directions move forward and wrap. With 3 options, index 2 becomes 0. An empty list
        // makes the modulo throw.
        index %= elements.Count;

        canReceiveInput = false;
        elapsedTime = 0;

        elements[index].OnSelect?.Invoke();
        m_text.text = elements[index].m_newText;
        OnChangerValue?.Invoke();
        //Save Data active element
        SaveData();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        OnSelectElement?.Invoke();
    }
    private void SaveData()
    {
        PlayerPrefs.SetInt(dataName, index);
        UIManager.Instance.m_settingsScreen.LoadData();
        Debug.Log("Settings chnaed on PC");
    }

    // -- Used by unity events 
    public void ForceSelectElement(int indexElementToActivate)
    {
        index = indexElementToActivate;
        m_text.text = elements[indexElementToActivate].m_newText;
    }
}
