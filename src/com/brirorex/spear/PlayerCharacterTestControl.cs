/*
 * Overrides the character's jump and stab handling. A jump fires only on the jump-down edge, when
 * the character is grounded or the ground check is skipped, and a jump is available. A stab takes
 * its direction from the stab stick, becomes a jump when it points down on the ground, and
 * otherwise raises the stab events. m_canStab is set again when the button is released or the
 * aimed direction changes.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	[RequireComponent(typeof(CharacterController2D))]
	[SelectionBaseAttribute]
	public class PlayerCharacterTestControl : PlayerCharacter
	{
		public InputSettings m_PlayerSetting;

		protected override bool Jump(bool checkGrounded = true, float initialHorizontalSpeed = 0f)
		{
			if (m_PlayerControlsSetting.JumpDownButton)
			{
				// Passing checkGrounded false allows a jump in the air; it is still gated by
				// m_hasJump, which SetActionJump clears.
				if (CheckForGround() || !checkGrounded)
				{
					if (m_hasJump)
					{
						SetActionJump(initialHorizontalSpeed);
						return true;
					}
				}
			}
			return false;
		}

		protected void SetActionJump(float initialHorizontalSpeed = 0f)
		{
			PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.JumpVFX, transform.position - new Vector3(0, 0.5f, 0), Quaternion.identity);

			if (c_squash != null)
			{
				m_visualContainer.transform.localScale = Vector3.one;
				StopCoroutine(c_squash);
			}

			m_hasJump = false;

			m_animator.SetTrigger(m_hashJump);

			m_jumpTimeCounter = m_Settings.JumpDuration;

			SetActionAirborn(initialHorizontalSpeed, true);
		}

		Vector2 m_newStabDir = Vector2.one;

		protected override void CheckForStab()
		{
			Vector2 normalDir = m_PlayerControlsSetting.StabDirectional2DAxis;

			m_newStabDir = new Vector2(GetFacing(), 0);
			// The default aim is horizontal in the facing direction. Up wins once past its dead
			// zone, but down also needs x to be exactly 0, so (0.3, -0.9) still aims sideways.
			if (normalDir.y > 0 && Mathf.Abs(normalDir.y) > m_Settings.StabDirUpDeadZone) {
				m_newStabDir = new Vector2(0, normalDir.y).normalized;
			}
			if (normalDir.y < 0 && normalDir.x == 0 && Mathf.Abs(normalDir.y) > m_Settings.StabDirDownDeadZone) {
				m_newStabDir = new Vector2(0, normalDir.y).normalized;
			}
			// A changed aim allows a new stab even while the button is still held.
			if (m_newStabDir != m_stabDir) {
				m_canStab = true;
			}
			if (m_PlayerControlsSetting.StabButton && m_canStab)
			{
				Vector2 stabDir = m_PlayerControlsSetting.StabDirectional2DAxis;
				m_stabDir = new Vector2(GetFacing(), 0);
				if (stabDir.y > 0 && Mathf.Abs(stabDir.y) > m_Settings.StabDirUpDeadZone) {
					m_stabDir = new Vector2(0, stabDir.y).normalized;
				}
				if (stabDir.y < 0 && stabDir.x == 0 && Mathf.Abs(stabDir.y) > m_Settings.StabDirDownDeadZone) {
					m_stabDir = new Vector2(0, stabDir.y).normalized;
				}
				// A downward stab on the ground becomes a jump and skips the stab events, and the
				// flag is updated before returning.
				if (m_stabDir.y < 0 && CheckForGround()) {
					SetActionJump();
					m_canStab = !m_PlayerControlsSetting.StabButton;
					return;
				}

				if (stabDir.x != 0)
				{
					UpdateFacing(stabDir.x < 0);
				}
				m_animator.SetBool(m_hashStab, true);
				m_animator.SetTrigger(m_hashStabTrigger);

				OnStab.Invoke(m_stabDir);
				OnStabEvent.Invoke();
			}
			m_canStab = !m_PlayerControlsSetting.StabButton;
		}

		public override void ResetStab()
		{
			m_animator.SetBool(m_hashStab, false);
			m_canStab = false;
		}
	}
}
