/*
 * Turns one summed axis into a button by comparing its current value with a fixed threshold using
 * the chosen operator.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	[CreateAssetMenu(menuName = "Rewired/ButtonAxisAsset")]
	public class ButtonAxisAsset : ButtonObject
	{
		private enum E_ConditionalOperator
		{
			Equal, Inferior, EInferior, Superior, ESuperior
		}

		[SerializeField] private AxisAsset m_axis;
		[SerializeField] private E_ConditionalOperator m_condition;
		[SerializeField] private float m_conditionValue; 
		public override bool Value {

			get {
				// Each case reads m_axis.Value, which sums its actions again; with ESuperior and
				// threshold 0.5, any value of 0.5 or more reads as pressed.
				switch (m_condition)
				{
					case E_ConditionalOperator.Equal:
						return m_axis.Value == m_conditionValue;
					case E_ConditionalOperator.Inferior:
						return m_axis.Value < m_conditionValue;
					case E_ConditionalOperator.Superior:
						return m_axis.Value > m_conditionValue;
					case E_ConditionalOperator.EInferior:
						return m_axis.Value <= m_conditionValue;
					case E_ConditionalOperator.ESuperior:
						return m_axis.Value >= m_conditionValue;
					default:
						return false;
				}
			}
		}
	}
}
