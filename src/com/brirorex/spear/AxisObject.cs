/*
 * Base axis source whose current and previous values read zero unless a subclass overrides them.
 */
using Rewired;
using UnityEngine;

namespace com.brirorex.spear
{
	public class AxisObject : ScriptableObject
	{
		public InputSettings m_Settings;

		public virtual float Value { get { return 0; } }
		public virtual float PrevValue { get { return 0; } }
	}
}
