/*
 * Reads one Rewired action as a bool for the player in the shared settings, in a mode chosen by
 * three flags.
 */
using Rewired;
using UnityEngine;

namespace com.brirorex.spear
{
	[CreateAssetMenu(menuName ="Rewired/ButtonAsset")]
	public class ButtonAsset : ButtonObject
	{
		[ActionIdProperty(typeof(RewiredConsts.Action))]
		[SerializeField]
		private int m_action;

		[SerializeField]
		private bool m_up;
		[SerializeField]
		private bool m_upButton;
		[SerializeField]
		private bool m_down;

		public override bool Value { 
			get { 
				// The flags are checked in the order m_up, m_upButton, m_down, so the first one
				// set wins; with none set the result is whether the button is held.
				if (m_up)
				{
					return !m_Settings.Player.GetButton(m_action);
				}
				else if (m_upButton)
				{
					return m_Settings.Player.GetButtonUp(m_action);
				}
				else if (m_down)
				{
					return m_Settings.Player.GetButtonDown(m_action);
				}
				else
				{
					return m_Settings.Player.GetButton(m_action);
				}
			} 
		}
	}
}
