/*
 * Serializable set of delay values and a turn side, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Pattern
{
	
	public float m_DelayRotation;
	public float m_DelayWait;
	public float m_DelayBeforeYellow;
	public float m_DelayBeforeOrange;
    public E_SideToTurn m_SideToTurn;

}
