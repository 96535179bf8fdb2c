/*
 * Runs the hammer as a small state machine. doAction holds the current per-frame step and Update
 * calls it, while each SetMode method resets the timer, sets the target rotations and swaps the
 * step. A piano block starts either a strike that settles at a middle angle (SetModeStartAnim) or
 * a strike that returns straight to rest (SetModeOneShot). SetModeEndAnim brings the hammer back
 * to its starting rotation from wherever it is. On impact the hammer fires OnTouchRope, plays the
 * impact sound and starts the block's note with Key_state 1; the end animation sets Key_state back
 * to 0.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using nAudio;

/// <summary>
/// Hammer script
/// </summary>
public class Hammer : MonoBehaviour
{
    #region private fields

    [SerializeField]
    private float m_durationDown = .2f;

    [SerializeField]
    private float m_durationUpMiddle = .2f;

    [SerializeField]
    private float m_durationUp = .2f;

    [SerializeField]
    private float m_maxAngleAddedHammerDown = 90;

    [SerializeField]
    private float m_maxAngleAddedHammerMiddle = 65;

    [SerializeField]
    private UnityEvent OnTouchRope;

    SoundObjectEmitter noteEmitter;
    SoundObjectEmitter ImpactEmitter;
    SoundObjectEmitter MovementEmitter;

    private Quaternion m_startRotation, m_endRotation;

    private float elapsedTime;

    private Quaternion nextRotation, currentRotation;

    [SerializeField]
    private AnimationCurve m_animationCurve;

    #endregion

    private void Awake()
    {
        // Emitters are assigned by child order: the first plays the impact sound and the second
        // the movement sound. If fewer than two are found, neither is set, and the later sound
        // calls are skipped by their null checks.
        SoundObjectEmitter[] soundObjectEmitters = GetComponentsInChildren<SoundObjectEmitter>();

        if(soundObjectEmitters != null && soundObjectEmitters.Length > 1)
        {
            ImpactEmitter = soundObjectEmitters[0];
            MovementEmitter = soundObjectEmitters[1];

        }
    }

    Action doAction;

    void SetModeVoid()
    {
        doAction = DoActionVoid;
    }

    void DoActionVoid()
    {

    }

    void Start()
    {
        // The rest rotation is captured once, and every target is built from it, so repeated
        // strikes do not add up.
        m_startRotation = transform.rotation;

        SetModeVoid();
    }

    public void SetModeStartAnim(PianoBlock pianoBlock)
    {
        elapsedTime = 0;

        // When the hammer is inactive, only the timer is reset; the current step is kept.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        noteEmitter = pianoBlock.currentSoundObjectEmitter;

        if(MovementEmitter && MovementEmitter.IsValid)
        {
            MovementEmitter.PlayOneShot(MovementEmitter.transform);
        }

        // Turns by the full down angle about the hammer's own forward axis. The direction comes
        // from the sign of the rotation quaternion's y, so mirrored hammers swing the other way;
        // 90 with a negative y gives -90 degrees. A y of exactly 0 counts as positive.
        m_endRotation = Quaternion.AngleAxis(m_maxAngleAddedHammerDown * Mathf.Sign(this.transform.rotation.y), this.transform.forward) * m_startRotation;

        doAction = DoActionStartAnim;
    }

    void DoActionStartAnim()
    {
        elapsedTime += Time.deltaTime;

        // Progress passes through the animation curve, so the curve shapes the swing.
        // Quaternion.Lerp clamps its t to 0..1, and on the final frame the rotation is snapped to
        // the exact end.
        this.transform.rotation = Quaternion.Lerp(m_startRotation, m_endRotation, m_animationCurve.Evaluate(elapsedTime / m_durationDown));

        if (elapsedTime >= m_durationDown)
        {
            OnTouchRope?.Invoke();

            if (ImpactEmitter && ImpactEmitter.IsValid)
            {
                ImpactEmitter.PlayOneShot(ImpactEmitter.transform);
            }

            if (noteEmitter && noteEmitter.IsValid && ImpactEmitter)
            {
                noteEmitter.Play(ImpactEmitter.transform);
                if (noteEmitter.SoundObject)
                {
                    noteEmitter.SoundObject.ChangeParameter("Key_state", 1);
                }
            }
            this.transform.rotation = m_endRotation;
            SetModeCallbackAnim();
        }

    }

    void SetModeCallbackAnim()
    {
        elapsedTime = 0;

        // The middle target is also relative to the rest rotation, so the hammer lifts from the
        // full down angle back to the smaller middle angle. It stays there until SetModeEndAnim is
        // called.
        nextRotation = Quaternion.AngleAxis(m_maxAngleAddedHammerMiddle * Mathf.Sign(this.transform.rotation.y), this.transform.forward) * m_startRotation;

        doAction = DoActionCallbackAnim;

    }

    void DoActionCallbackAnim()
    {
        elapsedTime += Time.deltaTime;

        this.transform.rotation = Quaternion.Lerp(m_endRotation, nextRotation, elapsedTime / m_durationUpMiddle);

        if (elapsedTime >= m_durationUpMiddle)
        {
            this.transform.rotation = nextRotation;

            SetModeVoid();
        }
    }

    public void SetModeOneShot(PianoBlock pianoBlock)
    {
        elapsedTime = 0;

        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        noteEmitter = pianoBlock.currentSoundObjectEmitter;

        if (MovementEmitter && MovementEmitter.IsValid)
        {
            MovementEmitter.PlayOneShot(MovementEmitter.transform);
        }

        m_endRotation = Quaternion.AngleAxis(m_maxAngleAddedHammerDown * Mathf.Sign(this.transform.rotation.y), this.transform.forward) * m_startRotation;
        doAction = DoActionOneShot;
    }

    /// <summary>
    /// Performs the same strike as DoActionStartAnim, but then goes directly into the
    /// return-to-rest animation instead of holding at the middle angle.
    /// </summary>
    void DoActionOneShot()
    {
        elapsedTime += Time.deltaTime;

        this.transform.rotation = Quaternion.Lerp(m_startRotation, m_endRotation, m_animationCurve.Evaluate(elapsedTime / m_durationDown));


        if (elapsedTime >= m_durationDown)
        {
            OnTouchRope?.Invoke();

            if (ImpactEmitter && ImpactEmitter.IsValid)
            {
                ImpactEmitter.PlayOneShot(ImpactEmitter.transform);
            }

            if (noteEmitter && noteEmitter.IsValid && ImpactEmitter)
            {
                noteEmitter.Play(ImpactEmitter.transform);
                if (noteEmitter.SoundObject)
                {
                    noteEmitter.SoundObject.ChangeParameter("Key_state", 1);
                }
            }

            this.transform.rotation = m_endRotation;
            SetModeEndAnim();
        }
    }

    public void SetModeEndAnim()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // The note's Key_state is set to 0 before the reference is dropped, so a note started by a
        // strike is not left at 1.
        if (noteEmitter && noteEmitter.SoundObject)
        {
            noteEmitter.SoundObject.ChangeParameter("Key_state", 0);
        }

        noteEmitter = null;

        elapsedTime = 0;

        // The return starts from the current rotation, so it works from the down position, the
        // middle position or partway through a swing.
        currentRotation = this.transform.rotation;

        doAction = DoActionEndAnim;
    }

    void DoActionEndAnim()
    {
        elapsedTime += Time.deltaTime;

        this.transform.rotation = Quaternion.Lerp(currentRotation, m_startRotation, elapsedTime / m_durationUp);

        if (elapsedTime >= m_durationUp)
        {
            this.transform.rotation = m_startRotation;
            SetModeVoid();
        }
    }

    // Update is called once per frame
    void Update()
    {
        doAction();
    }
}
