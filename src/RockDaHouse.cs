/*
 * Shakes an object, then sinks and tilts it along a curve, and shakes the camera when it lands.
 * OnEnable starts the shake phase unless a movement is already running. FixedUpdate calls
 * m_doAction, which first waits out the object's spring shake, then snaps the object back to its
 * start position and runs MoveElement each tick until the ratio reaches 1. The shakes go through
 * the shared EffectManager ShakeManager, and a sound emitter is played with buildingNumber as its
 * parameter.
 */
using System;
using nAudio;
using UnityEngine;

/// <summary>
/// Lowers the object over time by shaking it.
/// </summary>

public class RockDaHouse : PositionFader
{
    [SerializeField] private SoundObjectEmitter soundObjectEmitter;

    [SerializeField] private SpringShakeData m_springShakeDataCameraEndMovement;
    [SerializeField] private SpringShakeData m_springShakeDataObject;
    [SerializeField] private VibrationData m_vibrationData; 
    [SerializeField] private SoundGlobalParameter parameter; 

    private Quaternion m_startRotation;
    private Quaternion m_endRotation;

    [SerializeField] private float m_angle = 0;
    private bool moving;

    private Action m_doAction;

    public float buildingNumber;

    protected override void Awake()
    {
        base.Awake();

        m_startRotation = transform.rotation;
        // The end rotation adds m_angle degrees about the Z axis on top of the starting rotation,
        // so with m_angle 0 the object does not tilt.
        m_endRotation = Quaternion.AngleAxis(m_angle, Vector3.forward) * transform.rotation;
    }

    protected override void OnEnable()
    {
        if (!moving)
        {
            SetActionShakeDoor();
        }
    }

    public void DisplayParticles(ParticleSystem ps)
    {
        var mainPs = ps.main;
        // Gives the particle system the same duration as the sinking movement.
        mainPs.duration = m_duration;
        ps.gameObject.SetActive(true);
    }



    protected override void FixedUpdate()
    {
        m_doAction();
    }

    public void SetActionShakeDoor()
    {
        if (!moving)
        {
            OnStartMovement?.Invoke();
        }

        moving = true;

        if (m_springShakeDataObject == null)
        {
            SetActionCloseDoor();
            return;
        }

        m_doAction = DoActionShakeDoor;
        // InitShake must come before SetData, because SetData writes into the element that
        // InitShake just added for this transform.
        EffectManager.Instance.ShakeManager.m_springShake.InitShake(transform);
        EffectManager.Instance.ShakeManager.m_springShake.SetData(m_springShakeDataObject);
        EffectManager.Instance.ShakeManager.SpringShake();
        EffectManager.Instance.VibrationManager.SetData(m_vibrationData);

        m_elapsedTime = 0;

        if (soundObjectEmitter)
        {
            if (parameter)
            {
                parameter.SetParameter(buildingNumber);
            }

            soundObjectEmitter.SoundObject.ChangeParameter(0, buildingNumber);
            soundObjectEmitter.Play(soundObjectEmitter.transform);
        }
    }

    public void DoActionShakeDoor()
    {
        if (m_elapsedTime >= m_springShakeDataObject.Duration)
        {
            SetActionCloseDoor();
        }

        m_elapsedTime += Time.fixedDeltaTime;
    }

    public void SetActionCloseDoor()
    {
        m_elapsedTime = 0;
        // Snaps back to the start position, so the sinking begins there whatever offset the shake
        // left.
        transform.localPosition = m_startPosition;

        m_doAction = DoActionCloseDoor;
    }

    public void DoActionCloseDoor()
    {

        MoveElement();
    }

    protected override void EndMovement()
    {
        if (m_springShakeDataCameraEndMovement != null)
        {
            // InitShake with no transform leaves the target null, which StartShake replaces with
            // the main camera.
            EffectManager.Instance.ShakeManager.m_springShake.InitShake();
            EffectManager.Instance.ShakeManager.m_springShake.SetData(m_springShakeDataCameraEndMovement);
            EffectManager.Instance.ShakeManager.SpringShake();
        }

        base.EndMovement();
    }


    protected override void MoveElement()
    {
        Ratio = m_elapsedTime / m_duration;

        // Position follows the curve evaluated at m_ratio, while rotation moves linearly with
        // Ratio.
        transform.localPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_curve.Evaluate(m_ratio));
        transform.rotation = Quaternion.Lerp(m_startRotation, m_endRotation, Ratio);
        Ratio = m_curve.Evaluate(m_ratio);

        m_elapsedTime += Time.deltaTime;

        if (m_ratio >= 1)
            EndMovement();
    }
}
