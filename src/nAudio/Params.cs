/*
 * A serializable description of one FMOD event parameter: its name, an activation flag and a
 * min..max range. BaseValue and CurrentValue are clamped into that range. OnCreate copies the
 * inspector flag into the runtime flag and resets the current value to the base value. A change of
 * CurrentValue to a different clamped value notifies both listener lists.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using System.Collections.Generic;

namespace nAudio
{
    [System.Serializable]
    public class Params
    {
        public bool m_isActivated;
        private bool m_isRuntimeActivated;
        public string m_parameterName = "";
        public float m_minValue;
        public float m_maxValue = 1;

        [SerializeField]
        private List<ParameterEvent> m_parameterEvent = new List<ParameterEvent>();

        [SerializeField]
        private List<ParameterCompareEvent> m_compareParameterEvent = new List<ParameterCompareEvent>();

        public FMOD.Studio.EventDescription EventDescription => eventDescription;
        protected FMOD.Studio.EventDescription eventDescription;

        private float m_baseValue;
        private float m_currentValue;

        public float BaseValue
        {
            get
            {
                return m_baseValue;
            }
            set
            {
                // Example: with range 0..1, setting 1.4 stores 1. The value is clamped against the
                // range in force when it is set; changing the range later does not clamp it again.
                m_baseValue = Mathf.Clamp(value, m_minValue, m_maxValue);
            }
        }

        public float CurrentValue
        {
            get
            {
                return m_currentValue;
            }
            set
            {
                float oldValue = m_currentValue;
                m_currentValue = Mathf.Clamp(value, m_minValue, m_maxValue);

                // The comparison happens after clamping, so with a max of 1, setting 1.4 and then
                // 2 raises the events only once.
                if (oldValue != CurrentValue)
                {
                    m_parameterEvent.ForEach(item =>
                    {
                        item.Invoke(CurrentValue);
                    });

                    m_compareParameterEvent.ForEach(item =>
                    {
                        item.Invoke(CurrentValue);
                    });
                }
            }
        }

        public bool IsRuntimeActivated
        {
            get => m_isRuntimeActivated;
            set => m_isRuntimeActivated = value;
        }

        public void OnCreate()
        {
            IsRuntimeActivated = m_isActivated;

            // Assigns the field directly, so no change events fire during creation.
            m_currentValue = m_baseValue;
        }
    }
}
