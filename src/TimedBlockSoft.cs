/*
 * Timed block started by StickOnStab's stab event while idle; it frees a stuck player before
 * vanishing.
 */
using UnityEngine;
using com.brirorex.spear;
using nAudio;

public class TimedBlockSoft : TimedBlock
{
    private StickOnStab m_stickOnStab;
    protected override void Start()
    {
        base.Start();
        m_stickOnStab = GetComponent<StickOnStab>();
        m_stickOnStab.OnStab += StickOnStab_OnStab;
    }

    private void StickOnStab_OnStab()
    {
        if (doAction == DoActionVoid)
        {
            SetModeBeforePreview();
        }
    }

    protected override void SetModeDisapear()
    {
        // Returns the player to normal action so they are not left stuck to a block whose collider
        // is about to go off.
        if (m_stickOnStab.m_PlayerSticked) GameManager.Instance.Player.SetActionNormal();
        base.SetModeDisapear();
    }

    private void OnDestroy()
    {
        m_stickOnStab.OnStab -= StickOnStab_OnStab;
        base.OnDestroy();
    }

}
