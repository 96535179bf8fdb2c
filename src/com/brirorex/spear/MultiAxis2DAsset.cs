using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace com.brirorex.spear {
    [CreateAssetMenu(menuName = "Rewired/MultiAxis2DAsset")]
    public class MultiAxis2DAsset : Axis2DAsset {
        [SerializeField] protected List<Axis2DAsset> m_actions;

        /// <summary>
        /// Get the value of the last active axis
        /// </summary>
        public override Vector2 Value { get { 
            {
                Vector2 result = Vector2.zero;
                indexControl = 0;
                for (int i = 0; i < m_actions.Count; i++) {
                    if (m_actions[i].Value.magnitude != 0) {
                        indexControl = i;
                        result = m_actions[i].Value;
                    }
                }

                return result;
            } } }

        /// <summary>
        /// Return the index of Control that was pressed.
        /// </summary>

        public override int IndexControl { get { 
            {
                    Vector2 value = Value;
                    return indexControl;
                } }}
    }
}
