/*
 * A create-menu asset that holds three tunable floats, a recoil power and two deceleration rates,
 * each read through a matching read-only property.
 */
using UnityEngine;


namespace com.brirorex.spear
{
    [CreateAssetMenu(menuName = "Stabbable/Bumpable/Settings")]
    public class BumpableSettings : ScriptableObject
    {
        public float powerRecoil = 15;
        public float bumpDeceleration = 50;        
        public float bumpInputDeceleration = 50;

        public float PowerRecoil => powerRecoil;
        public float BumpDeceleration => bumpDeceleration;
        public float BumpInputDeceleration => bumpInputDeceleration;
    }
}
