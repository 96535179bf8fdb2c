/*
 * Drives a door through two phases that FixedUpdate runs via a swapped delegate. On enable, the
 * door is shaken through the shake manager and its sound plays, for the shake data's duration.
 * Then the door snaps to the fader's start position and moves with the inherited MoveElement. When
 * the inherited movement ends, a camera spring shake and a vibration are triggered if spring data
 * is set, before the base end logic runs. With no door shake data, the shake phase is skipped.
 */
using com.brirorex.spear;
using nAudio;
using System;
using UnityEngine;

public class Door : PositionFader
{
	[SerializeField]
	private SoundObjectEmitter soundObjectEmitter = default;

	[SerializeField]
    private Shake3DData m_shake3DShakeDoor;
    [SerializeField]
    private SpringShakeData m_springShakeDataCameraEndMovement;
    [SerializeField]
    private VibrationData m_vibrationData;

    private Action m_doAction;

    protected override void OnEnable()
    {
        // Enabling always restarts the sequence from the shake phase; the base OnEnable is not
        // called.
        SetActionShakeDoor();
    }

    protected override void FixedUpdate()
    {
        // The base FixedUpdate is not called, so the inherited movement runs only through
        // DoActionCloseDoor.
        m_doAction();
    }

    public void SetActionShakeDoor()
    {
        if (m_shake3DShakeDoor == null)
        {
            SetActionCloseDoor();

            return;
        }

        m_doAction = DoActionShakeDoor;
        // The order matters: the shake first targets this transform, then takes its data, then
        // starts.
        EffectManager.Instance.ShakeManager.m_shake3D.InitShake(transform);
        EffectManager.Instance.ShakeManager.m_shake3D.SetData(m_shake3DShakeDoor);
        EffectManager.Instance.ShakeManager.Shake3D();

        m_elapsedTime = 0f;

        if(soundObjectEmitter)
		{
			soundObjectEmitter.Play(soundObjectEmitter.transform);
		}
    }

    public void DoActionShakeDoor()
    {

        // Elapsed time is checked before it is increased. Example: with Duration 0.5 and a 0.02 s
        // step, the switch happens on about the 26th call.
        if(m_elapsedTime >= m_shake3DShakeDoor.Duration)
        {
            SetActionCloseDoor();
        }
        m_elapsedTime += Time.fixedDeltaTime;
    }

    public void SetActionCloseDoor()
    {
        m_elapsedTime = 0;
        // The door snaps to the fader's start position before OnStartMovement fires, so the
        // movement begins from a known place.
        transform.localPosition = m_startPosition;
        m_doAction = DoActionCloseDoor;
        OnStartMovement?.Invoke();
    }

    public void DoActionCloseDoor()
    {
        MoveElement();

    }

    protected override void EndMovement()
    {
        // Only the spring data is checked; the vibration data is passed on under the same
        // condition.
        if (m_springShakeDataCameraEndMovement != null)
        {
            EffectManager.Instance.ShakeManager.m_springShake.InitShake(null);
            EffectManager.Instance.ShakeManager.m_springShake.SetData(m_springShakeDataCameraEndMovement);
            EffectManager.Instance.ShakeManager.SpringShake();

            EffectManager.Instance.VibrationManager.SetData(m_vibrationData);
        }

        base.EndMovement();
    }
}
