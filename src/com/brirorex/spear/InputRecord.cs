/*
 * Stores recorded controls as parallel per-frame lists and serves them through the PlayerControls
 * overrides, reading the entry at m_index, which InputPlayer moves forward each physics step.
 * Every getter clamps the index to the last entry of its own list, so a short list repeats its
 * final value. The pause list overrides all the others: on a paused frame, buttons read false and
 * axes read zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.brirorex.spear
{
	[CreateAssetMenu(menuName ="Rewired/InputRecord")]
    public class InputRecord : PlayerControls
    {
		/// <summary>
		/// Frame read by every getter; InputPlayer sets it to zero on start, on Awake and on
		/// destroy, and increments it during playback.
		/// </summary>
		public int m_index;
		/// <summary>
		/// Length of the replay; InputPlayer stops once the index reaches m_nbFrame - 1, however
		/// long each list is.
		/// </summary>
		public int m_nbFrame;
		public bool m_StartFacing;
		/// <summary>
		/// One entry per frame, where true marks a paused frame that InputPlayer holds on and that
		/// masks every other recorded input here. Each list starts with one default entry so that
		/// Count - 1 is a valid index; an emptied list would make its getter throw.
		/// </summary>
		public List<bool> m_recordPauseButton = new List<bool> { false };

		// BOOST INPUTS
		public List<bool> m_recordViolinButton = new List<bool>() { false };
		public List<bool> m_recordBoostButton = new List<bool>() { false };
		public List<Vector2> m_recordStick2DAxis = new List<Vector2>() { Vector2.zero };

		// STAB INPUTS
		public List<bool> m_recordResetHorizontalButton = new List<bool>() { false };
		public List<bool> m_recordResetVerticalButton = new List<bool>() { false };
		/// <summary>
		/// The stab button is masked by pause like the other buttons, while its direction comes
		/// from the separate stab axis list below.
		/// </summary>
		public List<bool> m_recordStabButton = new List<bool>() { false };
		public List<Vector2> m_recordStabDirectional2DAxis = new List<Vector2>() { Vector2.zero };

		// JUMP INPUTS 	
		public List<bool> m_recordJumpDownButton = new List<bool>() { false };
		public List<bool> m_recordJumpButton = new List<bool>() { false };

		// MOVE GROUND INPUTS
		public List<float> m_recordMoveHorizontalAxis = new List<float>() { 0.0f };
		public List<float> m_recordMoveHorizontalAxisDPad = new List<float>() { 0.0f };
		public List<float> m_recordMoveVerticalAxis = new List<float>() { 0.0f };

		// DASH INPUTS
		public List<bool> m_recordDashButton = new List<bool>() { false };
		/// <summary>
		/// The dash axes are recorded apart from the move axes, so a replay can dash in a direction
		/// other than the one it moves in.
		/// </summary>
		public List<float> m_recordDashHorizontalAxis = new List<float>() { 0.0f };
		public List<float> m_recordDashVerticalAxis = new List<float>() { 0.0f };

		/// <summary>
		/// Absolute horizontal inputs for ground and air, each served by its own getter.
		/// </summary>
		public List<float> m_recordInputHorizontalGroundAxisAbsolute = new List<float>() { 0.0f };
		public List<float> m_recordInputHorizontalAirbornAxisAbsolute = new List<float>() { 0.0f };

		// BOOST INPUTS
		public override bool BoostButton
		{ get { return m_recordBoostButton[Mathf.Min(m_index, m_recordBoostButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }

		/// <summary>
		/// Example: with m_index 5 and three violin entries, entry 2 is read, and it counts only
		/// while the pause entry at min(5, pause count - 1) is false.
		/// </summary>
		public override bool ViolinButton
		{ get { return m_recordViolinButton[Mathf.Min(m_index, m_recordViolinButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }

		/// <summary>
		/// Axis getters check pause first and return zero in that case, so the recorded vector is
		/// not read on paused frames.
		/// </summary>
		public override Vector2 Stick2DAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? Vector2.zero : m_recordStick2DAxis[Mathf.Min(m_index, m_recordStick2DAxis.Count - 1)]; } }

		// STAB INPUTS
		public override bool ResetHorizontalButton
		{ get { return m_recordResetHorizontalButton[Mathf.Min(m_index, m_recordResetHorizontalButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }

		public override bool ResetVerticalButton
		{ get { return m_recordResetVerticalButton[Mathf.Min(m_index, m_recordResetVerticalButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }

		public override bool StabButton
		{ get { return m_recordStabButton[Mathf.Min(m_index, m_recordStabButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }

		/// <summary>
		/// Replayed stabs aim from this list, not from m_recordStick2DAxis.
		/// </summary>
		public override Vector2 StabDirectional2DAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? Vector2.zero : m_recordStabDirectional2DAxis[Mathf.Min(m_index, m_recordStabDirectional2DAxis.Count - 1)]; } }

		// JUMP INPUTS
		public override bool JumpDownButton
		{ get { return m_recordJumpDownButton[Mathf.Min(m_index, m_recordJumpDownButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }
		
		public override bool JumpButton 
		{ get { return m_recordJumpButton[Mathf.Min(m_index, m_recordJumpButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }
		
		//MOVE GROUND
		public override float MoveHorizontalAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordMoveHorizontalAxis[Mathf.Min(m_index, m_recordMoveHorizontalAxis.Count - 1)]; } }

		public override float MoveVerticalAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordMoveVerticalAxis[Mathf.Min(m_index, m_recordMoveVerticalAxis.Count - 1)]; } }

		// DASH INPUTS
		public override bool DashButton
		{ get { return m_recordDashButton[Mathf.Min(m_index, m_recordDashButton.Count - 1)] && !m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)]; } }
		
		public override float DashHorizontalAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordDashHorizontalAxis[Mathf.Min(m_index, m_recordDashHorizontalAxis.Count - 1)]; } }

		public override float DashVerticalAxis
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordDashVerticalAxis[Mathf.Min(m_index, m_recordDashVerticalAxis.Count - 1)]; } }

		public override float InputHorizontalGroundAxisAbsolute
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordInputHorizontalGroundAxisAbsolute[Mathf.Min(m_index, m_recordInputHorizontalGroundAxisAbsolute.Count - 1)]; } }

		/// <summary>
		/// Pause uses its own list length, so the default one-entry pause list of false leaves
		/// every frame unpaused.
		/// </summary>
		public override float InputHorizontalAirbornAxisAbsolute
		{ get { return m_recordPauseButton[Mathf.Min(m_index, m_recordPauseButton.Count - 1)] ? 0 : m_recordInputHorizontalAirbornAxisAbsolute[Mathf.Min(m_index, m_recordInputHorizontalAirbornAxisAbsolute.Count - 1)]; } }
	}
}
