/*
 * Timed block that starts its cycle when BumpOnStab reports a bump. It switches animator flags
 * between activate and deactivate as the collider goes off and on, and it feeds the opening sound
 * a progress value while the block is gone.
 */
using com.brirorex.spear;
using UnityEngine;

public class TimedBlockHard : TimedBlock
{
    private string m_boolActivate = "activate";
    private string m_boolDeactivate = "deactivate";

    private BumpOnStab m_bumpOnStab;
    private Animator m_animator;

    protected override void Start()
    {
        // Assigned before base.Start, so the animator is already set for anything base.Start
        // reaches.
        m_animator = GetComponent<Animator>();
        base.Start();
        m_bumpOnStab = GetComponent<BumpOnStab>();
        m_bumpOnStab.OnBump += BumpOnStab_OnBump;
    }

    private void BumpOnStab_OnBump()
    {
        // Bumps are ignored unless the block is idle, so a running cycle is never restarted.
        if (doAction == DoActionVoid)
        {
            SetModeBeforePreview();
        }
    }

    protected override void SetModeDisapear()
    {
        m_animator.SetBool(m_boolActivate, false);
        m_animator.SetBool(m_boolDeactivate, true);
        base.SetModeDisapear();
    }

    protected override void OnEnterRoom()
    {
        m_animator.SetBool(m_boolDeactivate, false);
        m_animator.SetBool(m_boolActivate, true);
        m_boxCollider2D.enabled = true;
        base.OnEnterRoom();
    }
    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();
    }

    protected override void DoActionDisapear()
    {
        // Replaces the base step rather than calling it, keeping the same timing and sounds and
        // adding the progress parameter and the animator reset.
        m_elapsedTime += Time.deltaTime;

        if (timed_Block_Openning_Emitter)
        {
            // A zero reappearance time sends the final value 1 instead of dividing.
            if (m_timeBeforeReapearance != 0)
            {
                timed_Block_Openning_Emitter.SoundObject.ChangeParameter(0, m_elapsedTime / m_timeBeforeReapearance);
            }
            else
            {
                timed_Block_Openning_Emitter.SoundObject.ChangeParameter(0, 1);
            }
        }

        if (m_elapsedTime >= m_timeBeforeReapearance)
        {
            if (timed_Block_Openning_Emitter)
            {
                timed_Block_Openning_Emitter.Stop();
            }
            if (timed_Block_ending_Emitter)
            {
                timed_Block_ending_Emitter.PlayOneShot(this.transform);
            }
            m_animator.SetBool(m_boolDeactivate, false);
            m_animator.SetBool(m_boolActivate, true);
            SetModeVoid();
        }
    }

    protected override void SetModeVoid()
    {
        m_boxCollider2D.enabled = true;
        doAction = DoActionVoid;
    }

    private void OnDestroy()
    {
        m_bumpOnStab.OnBump -= BumpOnStab_OnBump;
        base.OnDestroy();
    }
}
