/*
 * Invoke is the only entry point: it runs Compare with the inspector-set m_operator and
 * m_compareValue, and m_event is raised only when Compare returns true.
 */
using UnityEngine;
using UnityEngine.Events;

namespace nAudio
{
    /// <summary>
    /// Raised by Params each time an event parameter's value changes; it passes the value on only
    /// when the value compares to m_compareValue as m_operator says.
    /// </summary>
    [System.Serializable]
    public class ParameterCompareEvent
    {
        public enum E_CompareOperator
        {
            Equal, Inferior, EInferior, Superior, ESuperior
        }

        [SerializeField] private E_CompareOperator m_operator;
        [SerializeField] private float m_compareValue;
        [SerializeField] private ParameterEvent m_event = new ParameterEvent();

        public void Invoke(float value)
        {
            if (Compare(value))
            {
                m_event.Invoke(value);
            }
        }

        private bool Compare(float value)
        {
            // With m_compareValue 2, a value of 2 passes Equal, EInferior and ESuperior but not
            // Inferior or Superior, while 1.5 passes Inferior and EInferior.
            switch (m_operator)
            {
                case E_CompareOperator.Equal:
                    // This is exact float equality, so a value that is off by any rounding does
                    // not pass.
                    return value == m_compareValue;
                case E_CompareOperator.Inferior:
                    return value < m_compareValue;
                case E_CompareOperator.EInferior:
                    return value <= m_compareValue;
                case E_CompareOperator.Superior:
                    return value > m_compareValue;
                case E_CompareOperator.ESuperior:
                    return value >= m_compareValue;
                default:
                    return false;
            }
        }
    }
}
