// Stand-in for Rewired (Rewired): Player, its controllers and map enabling. Readings are recomputed
// at the start of every frame from what the host set (the device's part): previous := last frame's,
// current := the host's values for actions an enabled map binds. Down/Up/Prev come from that pair.
// An action has one value: a pressed button is 1, an axis its value; a button reads pressed when non-zero.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public sealed class Player
    {
        readonly Dictionary<int, float> m_Host = new Dictionary<int, float>();
        Dictionary<int, float> m_Current = new Dictionary<int, float>();
        Dictionary<int, float> m_Previous = new Dictionary<int, float>();
        readonly Dictionary<int, float> m_VibrationLevel = new Dictionary<int, float>();
        readonly Dictionary<int, float> m_VibrationDuration = new Dictionary<int, float>();

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public ControllerHelper controllers { get; }

        public bool GetButton(int actionId) => Read(m_Current, actionId) != 0f;
        public bool GetButtonDown(int actionId) => Read(m_Current, actionId) != 0f && Read(m_Previous, actionId) == 0f;
        public bool GetButtonUp(int actionId) => Read(m_Current, actionId) == 0f && Read(m_Previous, actionId) != 0f;
        public float GetAxis(int actionId) => Read(m_Current, actionId);
        public float GetAxisPrev(int actionId) => Read(m_Previous, actionId);

        /// <summary>By the name the host declared (ReInput.DeclareActions); an unknown name reads released.</summary>
        public bool GetButtonDown(string actionName) => ReInput.TryGetActionId(actionName, out int id) && GetButtonDown(id);
        public float GetAxis(string actionName) => ReInput.TryGetActionId(actionName, out int id) ? GetAxis(id) : 0f;

        public void SetVibration(int motorIndex, float motorLevel) => SetVibration(motorIndex, motorLevel, 0f);

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            m_VibrationLevel[motorIndex] = Math.Clamp(motorLevel, 0f, 1f);
            m_VibrationDuration[motorIndex] = duration;
        }

        /// <summary>The device's part: press or release a button action; it reads from the next frame.</summary>
        public void SetButton(int actionId, bool pressed) => m_Host[actionId] = pressed ? 1f : 0f;

        /// <summary>The device's part: set an axis action (-1..1); it reads from the next frame.</summary>
        public void SetAxis(int actionId, float value) => m_Host[actionId] = Math.Clamp(value, -1f, 1f);

        /// <summary>The last level SetVibration gave this motor (0 if never set).</summary>
        public float VibrationLevel(int motorIndex) => Read(m_VibrationLevel, motorIndex);

        internal void BeginFrame()
        {
            m_Previous = m_Current;
            m_Current = new Dictionary<int, float>();
            foreach (KeyValuePair<int, float> a in m_Host)
                if (a.Value != 0f && ReInput.IsBound(a.Key, controllers.maps)) m_Current[a.Key] = a.Value;
        }

        static float Read(Dictionary<int, float> values, int key) => values.TryGetValue(key, out float v) ? v : 0f;

        public sealed class ControllerHelper
        {
            static readonly Controller s_Keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard, Guid.Empty);
            static readonly Controller s_Mouse = new Controller(0, "Mouse", ControllerType.Mouse, Guid.Empty);

            internal ControllerHelper() { maps = new MapHelper(); }

            public MapHelper maps { get; }

            /// <summary>The keyboard and mouse are always there; joystick 0 while the host has one connected.</summary>
            public Controller GetController(ControllerType controllerType, int controllerId)
            {
                if (controllerId != 0) return null;
                switch (controllerType)
                {
                    case ControllerType.Keyboard: return s_Keyboard;
                    case ControllerType.Mouse: return s_Mouse;
                    case ControllerType.Joystick: return ReInput.Joystick;
                    default: return null;
                }
            }

            /// <summary>Which map categories are enabled: all at first.</summary>
            public sealed class MapHelper
            {
                readonly Dictionary<int, bool> m_Enabled = new Dictionary<int, bool>();
                bool m_AllEnabled = true;

                internal MapHelper() { }

                public void SetAllMapsEnabled(bool state)
                {
                    m_Enabled.Clear();
                    m_AllEnabled = state;
                }

                public void SetMapsEnabled(bool state, int categoryId) => m_Enabled[categoryId] = state;

                internal bool IsEnabled(int categoryId) => m_Enabled.TryGetValue(categoryId, out bool e) ? e : m_AllEnabled;
            }
        }
    }
}
