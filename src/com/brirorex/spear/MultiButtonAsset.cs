/*
 * Combines several ButtonObject assets into one. With m_ou set, Value is true if any of them is
 * true; otherwise, it is true only if all are.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace com.brirorex.spear {
    [CreateAssetMenu(menuName ="Rewired/MultiButtonAsset")]
    public class MultiButtonAsset : ButtonObject {
        [SerializeField] private List<ButtonObject> m_action;
        public bool m_ou = true;
        public override bool Value { get {
            {
                bool result = false;
                // An empty list gives false in the OR mode and true in the AND mode.
                if (m_ou)
                    for (int i = 0; i < m_action.Count; i++) result |= m_action[i].Value;
                else
                {
                    result = true;
                    for (int i = 0; i < m_action.Count; i++) result &= m_action[i].Value;
                }

                return result;
            }
        } }
    }
}
