/*
 * Looks up which button name the current EventSystem's Rewired input module uses for the chosen UI
 * action. Each frame, it then invokes a UnityEvent when that button is newly pressed. OnEnable
 * caches the module, and Start, which Unity runs after OnEnable, reads the button name from it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Rewired;
using Rewired.Integration.UnityUI;

namespace com.brirorex.spear {
    public class ButtonController : MonoBehaviour
    {
        [SerializeField] ListButton buttonForClick;

        [SerializeField]UnityEvent callback;

        /// <summary>
        /// Static, so every instance shares it, and each OnEnable overwrites it with the module on
        /// the current EventSystem.
        /// </summary>
        static RewiredStandaloneInputModule m_inputModule;
        string nameButton = "null";

        private void OnEnable() {
            m_inputModule = EventSystem.current.GetComponent<RewiredStandaloneInputModule>();
        }

        // Start is called before the first frame update
        void Start()
        {
            switch (buttonForClick) {
                case ListButton.Submit:
                    nameButton = m_inputModule.submitButton;
                    return;
                case ListButton.Cancel:
                    nameButton = m_inputModule.cancelButton;
                    return;
                case ListButton.StartUI:
                    nameButton = m_inputModule.startButton;
                    return;
                default:
                    nameButton = "null";
                    Debug.LogError("No Button Assigned in the Event System");
                    break;
            }
}


        // Update is called once per frame
        void Update()
        {
            // The string "null" marks an unassigned button, so polling is skipped. The press is
            // read from UIManager's player, not from the input module.
            if(nameButton != "null") if (UIManager.Instance.m_Player.GetButtonDown(nameButton)) callback.Invoke();
        }
    }

}
