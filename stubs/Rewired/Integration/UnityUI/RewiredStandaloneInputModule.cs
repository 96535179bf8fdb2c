// Stand-in for Rewired's Unity UI integration (Rewired.Integration.UnityUI): the input module that
// drives the EventSystem from Rewired actions, read by name through the players. On the UI axes it
// sends a move to the selected object when pushed, then repeats while held; the submit and cancel
// buttons send submit and cancel. The startButton action is the project's addition (ButtonController).
// The pointer side is not used by the project and is not here.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public abstract class RewiredPointerInputModule : PointerInputModule { }

    public class RewiredStandaloneInputModule : RewiredPointerInputModule
    {
        const float MoveDeadZone = 0.6f;

        [SerializeField] private int[] rewiredPlayerIds = new int[] { 0 };
        [SerializeField] private string m_HorizontalAxis = "UIHorizontal";
        [SerializeField] private string m_VerticalAxis = "UIVertical";
        [SerializeField] private string m_SubmitButton = "UISubmit";
        [SerializeField] private string m_CancelButton = "UICancel";
        [SerializeField] private string m_StartButton = "UIStart";
        [SerializeField] private float m_InputActionsPerSecond = 10f;
        [SerializeField] private float m_RepeatDelay = 0.5f;
        [SerializeField] private bool m_MoveOneElementPerAxisPress;

        MoveDirection m_HeldDirection = MoveDirection.None;
        float m_NextMoveTime;

        public string submitButton { get => m_SubmitButton; set => m_SubmitButton = value; }
        public string cancelButton { get => m_CancelButton; set => m_CancelButton = value; }
        public string startButton { get => m_StartButton; set => m_StartButton = value; }

        public override void Process()
        {
            EventSystem system = eventSystem;
            if (system == null) return;
            if (system.currentSelectedGameObject == null && system.firstSelectedGameObject != null)
                system.SetSelectedGameObject(system.firstSelectedGameObject);
            if (!system.sendNavigationEvents) return;

            SendMoveEvent();
            GameObject selected = system.currentSelectedGameObject;
            if (selected == null) return;
            if (AnyButtonDown(m_SubmitButton)) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
            selected = system.currentSelectedGameObject;
            if (selected != null && AnyButtonDown(m_CancelButton)) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
        }

        // A move on the first frame of a push (or a change of direction), then, while held, one after
        // repeatDelay and then inputActionsPerSecond of them (unscaled time: menus run while paused).
        void SendMoveEvent()
        {
            AxisEventData data = GetAxisEventData(SumAxis(m_HorizontalAxis), SumAxis(m_VerticalAxis), MoveDeadZone);
            if (data.moveDir == MoveDirection.None)
            {
                m_HeldDirection = MoveDirection.None;
                return;
            }
            float now = Time.unscaledTime;
            if (data.moveDir != m_HeldDirection)
            {
                m_HeldDirection = data.moveDir;
                m_NextMoveTime = now + m_RepeatDelay;
            }
            else if (m_MoveOneElementPerAxisPress || now + 1e-4f < m_NextMoveTime)
            {
                return;
            }
            else
            {
                m_NextMoveTime = now + (m_InputActionsPerSecond > 0f ? 1f / m_InputActionsPerSecond : float.PositiveInfinity);
            }
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected != null) ExecuteEvents.Execute(selected, data, ExecuteEvents.moveHandler);
        }

        float SumAxis(string action)
        {
            float sum = 0f;
            foreach (int id in rewiredPlayerIds)
            {
                Player p = ReInput.players.GetPlayer(id);
                if (p != null) sum += p.GetAxis(action);
            }
            return Math.Clamp(sum, -1f, 1f);
        }

        bool AnyButtonDown(string action)
        {
            foreach (int id in rewiredPlayerIds)
            {
                Player p = ReInput.players.GetPlayer(id);
                if (p != null && p.GetButtonDown(action)) return true;
            }
            return false;
        }
    }
}
