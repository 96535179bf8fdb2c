/*
 * Runs one spear thrust each time it is activated. PlayerCharacter_OnStab sets the direction and
 * timing and enables the component. Each physics step then lengthens a three-ray cast along the
 * stab direction and passes progress ratios to the animator. The thrust stops on the first hit or
 * when the thrust and buffer time run out. While airborne and on the same stab control, the thrust
 * can be re-aimed partway through.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	public class SpearAttack : MonoBehaviour
	{
        readonly protected int m_hashStabHorizontalDir = Animator.StringToHash("StabHorizontalDir");
		readonly protected int m_hashStabVerticalDir = Animator.StringToHash("StabVerticalDir");
		readonly protected int m_hashStabDir = Animator.StringToHash("StabDir");
		readonly protected int m_hashStabRatioStart = Animator.StringToHash("StabRatioStart");
		readonly protected int m_hashStabRatioMid = Animator.StringToHash("StabRatioMid");
		readonly protected int m_hashStab = Animator.StringToHash("stab");
		readonly protected int m_hashHit = Animator.StringToHash("hit");
		readonly protected int m_hashStabTrigger = Animator.StringToHash("stabTrigger");

		/// <summary>
		/// The order of these values matters: FixedUpdate treats values above 1, Right and Left, as
		/// horizontal stabs.
		/// </summary>
		public enum E_StabDir
		{
			Up, Down, Right, Left
		}

		[SerializeField] private bool m_DownDashStab;

		[SerializeField] private PlayerCharacter m_PlayerCharacter;

		[SerializeField] private LayerMask m_LayerMask;

		[SerializeField] private Animator m_Animator;

		[SerializeField] private PlayerSettings m_Settings;

		private float m_stabElapsedTime;
		private float m_stabRatio;
		private float m_stabTotalRatio;
		private Vector2 m_stabDir;

		private RaycastHit2D m_hittedObject;

		private float m_lockedFlipX;
		/// <summary>
		/// Captured when the stab starts; re-aiming during the thrust happens only while the
		/// player's current index still matches it.
		/// </summary>
		private int m_indexStabControl;

		void Awake()
		{
			PlayerCharacter.OnZipline += PlayerCharacter_OnZipline;
			enabled = false;
		}

		void OnDestroy() {
			PlayerCharacter.OnZipline -= PlayerCharacter_OnZipline;
		}

		void FixedUpdate()
		{
			if (!m_PlayerCharacter.CheckForGround() && m_PlayerCharacter.m_PlayerControlsSetting.IndexStabControl == m_indexStabControl) {
				
				Vector2 normalDir = m_PlayerCharacter.m_PlayerControlsSetting.StabDirectional2DAxis;
				
				// Any horizontal input replaces the direction with the raw x and y set to 0; a
				// vertical input past its dead zone then replaces that, so up and down win over
				// sideways.
				if (normalDir.x != 0) {
					m_stabDir = new Vector2(normalDir.x, 0);
				}
				if (normalDir.y > 0 && Mathf.Abs(normalDir.normalized.y) > m_Settings.StabDirUpDeadZone) {
					m_Animator.SetInteger(m_hashStabDir, (int)E_StabDir.Up);
					m_stabDir = new Vector2(0, m_PlayerCharacter.m_PlayerControlsSetting.StabDirectional2DAxis.y).normalized;
				} else if (normalDir.y < 0 && Mathf.Abs(normalDir.normalized.y) > m_Settings.StabDirDownDeadZone) {
					m_Animator.SetInteger(m_hashStabDir, (int)E_StabDir.Down);
					m_stabDir = new Vector2(0, m_PlayerCharacter.m_PlayerControlsSetting.StabDirectional2DAxis.y).normalized;
				} else if (m_stabDir.y == 0) {
					m_Animator.SetInteger(m_hashStabDir, m_PlayerCharacter.GetFacing() < 0 ? (int)E_StabDir.Left : (int)E_StabDir.Right);
				}
				m_Animator.SetFloat(m_hashStabHorizontalDir, Mathf.Abs(m_stabDir.x));
				m_Animator.SetFloat(m_hashStabVerticalDir, m_stabDir.y);

				if (m_stabDir.y == 0) {
					m_PlayerCharacter.UpdateFacing(m_stabDir.x < 0 || m_PlayerCharacter.m_MoveVector.x < 0);
				}
			}

			// A horizontal stab is cut short in the animator when movement points the other way,
			// for example stab x 1 with move x -0.5; only the animator flag is cleared, and the
			// cast goes on.
			if (m_Animator.GetInteger(m_hashStabDir) > 1 && m_PlayerCharacter.m_MoveVector.x != 0 && Mathf.Sign(m_stabDir.x) != Mathf.Sign(m_PlayerCharacter.m_MoveVector.x)) {
				m_Animator.SetBool(m_hashStab, false);
			}

			m_stabElapsedTime += Time.fixedDeltaTime;
			// Example: StabSpeed 0.2, buffer 0.1 and a fixed step of 0.02 give, after 5 steps, a
			// ratio of 0.5 and a total of about 0.33; full length comes at step 10 and the timeout
			// at about step 15.
			m_stabRatio = Mathf.Min(m_stabElapsedTime / m_Settings.StabSpeed, 1f);
			m_stabTotalRatio = m_stabElapsedTime / (m_Settings.StabSpeed + m_Settings.StabBufferDuration);
			float realLenght = Mathf.Lerp(0, m_Settings.StabLength, m_stabRatio);

			Vector3 castDir = m_stabDir * realLenght;
			// Vertical stabs start StabOffset along the stab direction and horizontal ones start
			// HorizontalYOffset lower; diagonal directions mix the two by their normalized
			// components.
			Vector3 depth = (Vector3)m_stabDir.normalized * m_Settings.StabOffset * Mathf.Abs(m_stabDir.normalized.y);
			depth += Vector3.down * m_Settings.HorizontalYOffset * Mathf.Abs(m_stabDir.normalized.x);
			// Two side rays run parallel to the centre ray, half of StabWidth to either side; the
			// centre ray is tried first and the first hit is kept.
			Vector3 perpendicular = new Vector3(castDir.y, -castDir.x, transform.position.z).normalized;
			Vector3 corner1 = depth + transform.position + perpendicular * m_Settings.StabWidth / 2;
			Vector3 corner2 = depth + transform.position - perpendicular * m_Settings.StabWidth / 2;

			m_hittedObject = Physics2D.Raycast((Vector2)(transform.position + depth), castDir, realLenght, m_LayerMask);
			Debug.DrawRay(depth + transform.position, castDir, Color.red);
			Debug.DrawRay(corner1, castDir, Color.red);
			Debug.DrawRay(corner2, castDir, Color.red);
			
			if (!m_hittedObject) {
				m_hittedObject = Physics2D.Raycast((Vector2)corner1, castDir, realLenght, m_LayerMask);
			}
			if (!m_hittedObject) {
				m_hittedObject = Physics2D.Raycast((Vector2)corner2, castDir, realLenght, m_LayerMask);
			}

			Stabbable stab = null;

			m_Animator.SetFloat(m_hashStabRatioStart, m_stabRatio);
			m_Animator.SetFloat(m_hashStabRatioMid, m_stabTotalRatio);
			if (m_hittedObject)
			{
				m_Animator.SetTrigger(m_hashHit);
				m_Animator.ResetTrigger(m_hashStabTrigger);
				m_Animator.SetBool(m_hashStab, false);

				stab = m_hittedObject.collider.transform.GetComponent<Stabbable>();
				// Any hit ends the thrust, but only an enabled Stabbable gets OnStabbed and has
				// the hit point moved to the contact.
				if (stab != null && stab.enabled)
				{
					m_PlayerCharacter.m_HitPoint.SetParent(gameObject.transform);
					m_PlayerCharacter.m_HitPoint.position = m_hittedObject.point;
					if (stab != null)
						stab.OnStabbed(m_PlayerCharacter, m_hittedObject);
				}

				enabled = false;
			}
			else if (m_stabTotalRatio >= 1f)
			{
				m_Animator.SetBool(m_hashStab, false);
				enabled = false;
			}
		}

		/// <summary>
		/// Both ratios are set to 1 so that the animator sees a finished thrust whenever this
		/// component stops.
		/// </summary>
		void OnDisable()
		{
			m_Animator.SetBool(m_hashStab, false);
			m_Animator.ResetTrigger(m_hashStabTrigger);
			m_Animator.SetFloat(m_hashStabRatioStart, 1);
			m_Animator.SetFloat(m_hashStabRatioMid, 1);
		}


		private void ResetStab(Vector2 stabDir)
		{
			m_stabElapsedTime = 0f;
			m_stabRatio = 0f;
			m_stabTotalRatio = 0f;
			m_stabDir = stabDir;

			m_lockedFlipX = m_PlayerCharacter.GetFacing();
			m_indexStabControl = m_PlayerCharacter.m_PlayerControlsSetting.IndexStabControl;
			// Up and Down need the normalized y past their dead zones, so (0.5, 0.5) with a dead
			// zone of 0.8 counts as sideways and follows facing.
			if (m_stabDir.y > 0 && Mathf.Abs(m_stabDir.normalized.y) > m_Settings.StabDirUpDeadZone) {
				m_Animator.SetInteger(m_hashStabDir, (int)E_StabDir.Up);
			} else if (m_stabDir.y < 0 && Mathf.Abs(m_stabDir.normalized.y) > m_Settings.StabDirDownDeadZone) {
				m_Animator.SetInteger(m_hashStabDir, (int)E_StabDir.Down);
			} else {
				m_Animator.SetInteger(m_hashStabDir, m_PlayerCharacter.GetFacing() < 0 ? (int)E_StabDir.Left : (int)E_StabDir.Right);
			}
			m_Animator.SetFloat(m_hashStabHorizontalDir, Mathf.Abs(m_stabDir.x));
			m_Animator.SetFloat(m_hashStabVerticalDir, m_stabDir.y);
		}

		public void PlayerCharacter_OnStab(Vector2 stabDir)
		{
			// A new stab restarts the timing only when the component is idle or the thrust has
			// reached full length; partway through, the call only keeps it enabled.
			if (m_stabRatio >= 1f || !enabled)
			{
				ResetStab(stabDir);
			}
			enabled = true;
		}

		private void PlayerCharacter_OnZipline() {
			enabled = false;
		}
	}
}
