/*
 * Base button source that reads false unless a subclass overrides Value.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	public class ButtonObject : ScriptableObject
	{
		public InputSettings m_Settings;

		public virtual bool Value { get { return false; } }
	}
}
