/*
 * Forwards Unity's OnBecameVisible callback to the OnObjectBecameVisible delegate, passing this
 * component.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	public class VisibleBubbleUp : MonoBehaviour
	{
		public System.Action<VisibleBubbleUp> OnObjectBecameVisible;
		void OnBecameVisible()
		{
			OnObjectBecameVisible(this);
		}
	}

}
