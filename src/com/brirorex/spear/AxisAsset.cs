/*
 * Adds up the Rewired axis values of several actions for the player held in the shared input
 * settings, and keeps the running total within [-1, 1].
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

namespace com.brirorex.spear
{
	[CreateAssetMenu(menuName ="Rewired/AxisAsset")]
	public class AxisAsset : AxisObject
	{
		[ActionIdProperty(typeof(RewiredConsts.Action))]
		[SerializeField]
		protected List<int> m_actions = new List<int>();

		public override float Value {
			get {
				float buffValue = 0;
				for (int i = 0; i < m_actions.Count; i++) {
					buffValue += m_Settings.Player.GetAxis(m_actions[i]);
					// The total is clamped after each addition, so order matters: 0.8, 0.5, -0.5
					// gives 1 and then 0.5, not 0.8. An empty list gives 0.
					buffValue = Mathf.Clamp(buffValue, -1, 1);
				}
				return buffValue;
			}
		}

		public override float PrevValue {
			get {
				float buffValue = 0;
				for (int i = 0; i < m_actions.Count; i++) {
					buffValue += m_Settings.Player.GetAxisPrev(m_actions[i]);
					buffValue = Mathf.Clamp(buffValue, -1, 1);
				}
				return buffValue;
			}
		}
	}
}
