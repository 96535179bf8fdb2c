/*
 * Runs a crumbling platform as a state machine that Update advances through doAction. The block
 * stays idle until something lands on top, waits, then shakes while a sound rises. It then
 * disables its collider, and after a delay plays an ending sound and re-enables the collider.
 * Subclasses reuse the protected modes and start the cycle from other triggers. Leaving the room
 * stops the sounds and restores the idle, unshaken state.
 */
using System;
using UnityEngine;
using nAudio;

public class TimedBlock : BehaviourBricks
{
    [SerializeField] private Transform m_visual;
    [SerializeField] protected BoxCollider2D m_boxCollider2D;
    [SerializeField] protected float m_timeBeforeReapearance;
    [SerializeField] private float m_timeBeforeDisapearance;
    [SerializeField] private float m_timePreviewDestroy;

    [SerializeField] protected SoundObjectEmitter timed_Block_Shaking_Emitter;
    [SerializeField] protected SoundObjectEmitter timed_Block_Openning_Emitter;
    [SerializeField] protected SoundObjectEmitter timed_Block_ending_Emitter;

    /// <summary>
    /// Idle seconds before shaking; Start derives it as disappearance time minus preview time, so 3
    /// - 1 leaves 2 s still and 1 s shaking.
    /// </summary>
    private float m_timeBeforePreview;
    protected Action doAction;
    private float m_speed = 100;
    private float m_amount = 0.05f;
    protected float m_elapsedTime;
    private float m_ratioCollider = 0.19f;

    private Vector3 m_startPosition;
    protected override void Start()
    {
        base.Start();
        m_startPosition = m_visual.localPosition;
        m_timeBeforePreview = m_timeBeforeDisapearance - m_timePreviewDestroy;
        SetModeVoid();
    }
    private void Update()
    {
        doAction();
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (doAction == DoActionVoid)
        {
            // Only an idle, enabled block starts a cycle, and only when the first contact point is
            // at least m_ratioCollider above the block's position, which counts as landing on top.
            if (collision.GetContact(0).point.y - this.transform.position.y >= m_ratioCollider && enabled == true)
            {
                SetModeBeforePreview();
            }
        }
    }
    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();

        SetModeVoid();
    }
    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();
        if (timed_Block_Shaking_Emitter)
        {
            timed_Block_Shaking_Emitter.Stop();
        }
        if (timed_Block_Openning_Emitter)
        {
            timed_Block_Openning_Emitter.Stop();
        }
        m_visual.localPosition = m_startPosition;
        SetModeVoid();
    }
    protected virtual void SetModeVoid()
    {
        m_boxCollider2D.enabled = true;
        doAction = DoActionVoid;
    }
    protected void DoActionVoid()
    {

    }
    protected void SetModeBeforePreview()
    {
        // Resets the timer that all timed modes share, so each phase counts from zero.
        m_elapsedTime = 0;
        doAction = DoActionBeforePreview;
    }
    private void DoActionBeforePreview()
    {
        m_elapsedTime += Time.deltaTime;
        if (m_elapsedTime >= m_timeBeforePreview)
        {
            m_elapsedTime = 0;
            SetModePreview();
        }
    }
    private void SetModePreview()
    {
        if (timed_Block_Shaking_Emitter)
        {
            timed_Block_Shaking_Emitter.Play(transform);
            // Parameter 0 gets the shake duration; parameter 1 gets the shake progress each frame.
            timed_Block_Shaking_Emitter.SoundObject.ChangeParameter(0, m_timePreviewDestroy);
        }
        doAction = DoActionPreview;
    }
    private void DoActionPreview()
    {
        m_elapsedTime += Time.deltaTime;
        // The visual circles its rest point with radius m_amount at m_speed radians per second;
        // the new vector has zero z.
        m_visual.localPosition = new Vector3(Mathf.Sin(m_elapsedTime * m_speed) * m_amount, Mathf.Cos(m_elapsedTime * m_speed) * m_amount);
        if (timed_Block_Shaking_Emitter)
        {
            // When the preview time is zero, the end value 1 is sent instead of dividing.
            if(m_timePreviewDestroy != 0)
            {
                timed_Block_Shaking_Emitter.SoundObject.ChangeParameter(1, m_elapsedTime / m_timePreviewDestroy);
            }
            else
            {
                timed_Block_Shaking_Emitter.SoundObject.ChangeParameter(1, 1);
            }
        }
        if (m_elapsedTime >= m_timePreviewDestroy)
        {
            if (timed_Block_Shaking_Emitter)
            {
                timed_Block_Shaking_Emitter.Stop();
            }
            m_elapsedTime = 0;
            SetModeDisapear();
        }
    }
    protected virtual void SetModeDisapear()
    {
        if (timed_Block_Openning_Emitter)
        {
            timed_Block_Openning_Emitter.Play(this.transform);
        }
        // Restores the visual's rest position and turns off the collider so nothing collides with
        // the block.
        m_visual.localPosition = m_startPosition;
        m_boxCollider2D.enabled = false;
        doAction = DoActionDisapear;
    }
    protected virtual void DoActionDisapear()
    {
        m_elapsedTime += Time.deltaTime;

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
            // SetModeVoid re-enables the collider and closes the cycle; the timer is reset when
            // the next cycle starts.
            SetModeVoid();
        }
    }
}
