/*
 * A Menu with no behaviour of its own; all selection handling comes from the base class.
 */
using com.brirorex.spear;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuTeleportation : Menu
{

}
