/*
 * Declares a component with no members, so it adds no behaviour.
 */
using UnityEngine;

namespace com.brirorex.spear {
    public class TriggerIndicationInput : MonoBehaviour {}
}
