/*
 * Turns a 2D axis into a button by comparing either its length or its direction angle against a
 * fixed threshold with the chosen operator.
 */
using UnityEngine;

namespace com.brirorex.spear
{
    [CreateAssetMenu(menuName = "Rewired/ButtonAxis2DAsset")]
    public class ButtonAxis2DAsset : ButtonObject
    {
        private enum E_ConditionalField
        {
            Magnitude, Angle
        }

        private enum E_ConditionalOperator
        {
			Equal, Inferior, EInferior, Superior, ESuperior
        }

        [SerializeField] private Axis2DAsset m_axis;

        [SerializeField] private E_ConditionalField m_field;
        [SerializeField] private E_ConditionalOperator m_condition;
        [SerializeField] private float m_conditionValue; 

        public override bool Value
        {
            get
            {
                // The angle is in signed degrees from +x, so up reads 90, down -90 and left 180; a
                // threshold of 45 with ESuperior and Angle therefore holds for up-right to
                // straight up.
                float leftaxis = (m_field == E_ConditionalField.Magnitude) ? m_axis.Value.magnitude : Vector2.SignedAngle(Vector2.right, m_axis.Value.normalized);

                switch (m_condition)
                {
                    case E_ConditionalOperator.Equal:
						// Equal compares floats exactly, so it holds only for an exact value, such
						// as magnitude 0 while the stick is centred.
						return leftaxis == m_conditionValue;
                    case E_ConditionalOperator.Inferior:
                        return leftaxis < m_conditionValue;
                    case E_ConditionalOperator.Superior:
                        return leftaxis > m_conditionValue;
                    case E_ConditionalOperator.EInferior:
						return leftaxis <= m_conditionValue;
                    case E_ConditionalOperator.ESuperior:
						return leftaxis >= m_conditionValue;
                    default:
                        return false;
                }
            }
        }
    }
}
