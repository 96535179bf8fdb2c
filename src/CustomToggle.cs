/*
 * Toggle that, while it is the selected object, reacts to the Rewired Submit action of player 0.
 * It saves its index under dataName in PlayerPrefs, asks the settings screen to reload and raises
 * OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;
using UnityEngine.Events;
using com.brirorex.spear;
using UnityEngine.EventSystems;

public class CustomToggle : Toggle
{
    public string dataName;
    private bool valueToChange;
    [SerializeField]
    public UnityEvent OnSelected;
    [SerializeField]
    public UnityEvent OnClick;

    [SerializeField]
    public int index;


    private Player m_player;
    [Header("Rewired")]
    [ActionIdProperty(typeof(RewiredConsts.Action))]
    private int m_inputSubmit;
    
    /// <summary>
    /// m_player and the action id are set in Start, so reading this earlier fails.
    /// </summary>
    public bool InputSubmit => m_player.GetButtonDown(m_inputSubmit);
    protected override void Start()
    {
        m_player = ReInput.players.GetPlayer(0);  

        m_inputSubmit = RewiredConsts.Action.Submit;
    }
    private void Update()
    {
        if(EventSystem.current.currentSelectedGameObject == gameObject && InputSubmit)
        {
            // Raising this flag first is what lets OnClickToggle write. A call that comes without
            // it does nothing.
            valueToChange = true;
            OnClickToggle(index);
            OnClick?.Invoke();
        }
    }

    public void OnClickToggle(int dataToSave)
    {
        // The flag is cleared so that one submit saves only once.
        if (valueToChange)
        {
            valueToChange = false;
            PlayerPrefs.SetInt(dataName, dataToSave);
            UIManager.Instance.m_settingsScreen.LoadData();
        }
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
