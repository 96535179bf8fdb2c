/*
 * Moves a pooled object straight down while spinning it, and returns it to the pool once it falls
 * below its room. Init stores the room, speeds and offset and switches to the fall mode. Update
 * runs the current mode each frame and stops the current sound emitter when none of the listed
 * sound objects is playing. FixedUpdate checks the bottom limit, stops the sound and disposes the
 * object.
 */
using System;
using System.Collections.Generic;
using nAudio;
using UnityEngine;

public class FallingGrelots : PoolObject
{
    private Room currentRoomOfTheBall;
    private Vector3 roomPosition;
    private Action doAction;

    private float m_speed;
    private float m_speedRotation;
    private float m_angle;

    private Quaternion m_startRotation;
    private Quaternion m_endRotation;

    private float m_offsetY;

    [SerializeField] private List<SoundObject> soundObjects = new List<SoundObject>();

    [SerializeField] private SpacialSoundObjectEmitter soundObjectEmiter;
    [SerializeField] private SpacialSoundObjectEmitter soundObjectEmiter2;
    private SpacialSoundObjectEmitter currentSoundObjectEmiter;

    /// <summary>
    /// Must run before the first Update, since doAction is only set by the mode setters.
    /// </summary>
    public void Init(Room room, float speed, float speedRotation, float offSetY)
    {
        currentRoomOfTheBall = room;
        roomPosition = currentRoomOfTheBall.transform.position;
        m_offsetY = offSetY;
        SetModeFall();
        m_speed = speed;
        m_speedRotation = speedRotation;
    }


    protected virtual void FixedUpdate()
    {
        // Example: a room at y 10, MinBound.y 4 and an offset of 2 give a limit of y 4.
        if (transform.position.y <= roomPosition.y - currentRoomOfTheBall.MinBound.y - m_offsetY)
        {
            SetModeVoid();
            Dispose();
        }
    }

    private void SetModeVoid()
    {
        doAction = DoActionVoid;
        
        if (currentSoundObjectEmiter)
        {
            currentSoundObjectEmiter.Stop();
        }
    }

    private void DoActionVoid()
    {
    }

    private void SetModeFall()
    {
        m_startRotation = transform.rotation;

        m_endRotation = new Quaternion(0, 0, UnityEngine.Random.rotation.z, 0);
        doAction = DoActionFall;
        
        // Alternates between the two emitters on each reuse from the pool: the first fall uses the
        // first emitter, and later falls switch back and forth.
        if (!currentSoundObjectEmiter)
        {
            currentSoundObjectEmiter = soundObjectEmiter;
        }
        else if (currentSoundObjectEmiter == soundObjectEmiter)
        {
            currentSoundObjectEmiter = soundObjectEmiter2;
        }
        else
        {
            currentSoundObjectEmiter = soundObjectEmiter;
        }

        bool isPlaying = false;

        foreach (var soundObject in soundObjects)
        {
            isPlaying |= soundObject.IsPlaying;
        }
        
        if (currentSoundObjectEmiter)
        {
            if (isPlaying)
            {
                currentSoundObjectEmiter.Play();
            }
            else
            {
                currentSoundObjectEmiter.SoundObject.BaseSoundObject.Stop();
            }
        }
        
    }

    private void DoActionFall()
    {
        // Random.Range with int arguments returns 0 to 359, so the spin speed jumps to a new
        // random value every frame.
        transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 360) * Time.deltaTime * m_speedRotation);
        transform.position += Vector3.down * m_speed * Time.deltaTime;
    }

    void Update()
    {
        doAction();

        bool isPlaying = false;

        foreach (var soundObject in soundObjects)
        {
            isPlaying |= soundObject.IsPlaying;
        }

        if (currentSoundObjectEmiter && !isPlaying)
        {
            currentSoundObjectEmiter.Stop();
        }

    }
}
