/*
 * Tunes a character's sounds to the material of this surface. On overlap it writes the jump and
 * footstep material values into parameter 0 of two sound objects in the character's child
 * MultiSoundObjectEmitter. On landing it writes the land value into a third. OnStartBlock fires
 * from Start, and PlaySound and PlayOneShotSound are empty hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.Events;
using com.brirorex.spear;

public enum E_BlockType { Block, Bounce, Speed };


public class Block : MonoBehaviour
{
    public E_BlockType m_BlockType;
    /// <summary>
    /// Material values between 1 and 4, each written as parameter 0 of the matching sound object.
    /// </summary>
    [SerializeField] [Range(1, 4)] private float m_jumpMaterial = 1f;
    [SerializeField] [Range(1, 4)] private float m_footStepMaterial = 1f;
    [SerializeField] [Range(1, 4)] private float m_landMaterial = 1f;

    [SerializeField] private nAudio.SoundObject m_footStep;
    [SerializeField] private nAudio.SoundObject m_jump;
    [SerializeField] private nAudio.SoundObject m_land;

    [SerializeField] public UnityEvent OnStartBlock;

    protected virtual void Start()
    {
        OnStartBlock?.Invoke();
    }

    public virtual void OnOverlap(CharacterController2D characterController)
    {
        // Searches the character and its children; without an emitter, nothing changes.
        nAudio.MultiSoundObjectEmitter soundObjectEmitter = characterController.GetComponentInChildren<nAudio.MultiSoundObjectEmitter>();

        if(soundObjectEmitter)
        {
            // Slot 7 holds the sound this code treats as the jump, and slot 6 the footstep. A
            // missing slot is skipped.
            nAudio.SoundObject jumpObject = soundObjectEmitter.GetSoundObject(7);
            
            if(jumpObject)
            {
                jumpObject.ChangeParameter(0,m_jumpMaterial);
            }

            nAudio.SoundObject footStepObject = soundObjectEmitter.GetSoundObject(6);
            
            if(footStepObject)
            {
                footStepObject.ChangeParameter(0,m_footStepMaterial);
            }
        }
    }

    public virtual void OnLand(PlayerCharacter playerCharacter)
    {
        nAudio.MultiSoundObjectEmitter soundObjectEmitter = playerCharacter.GetComponentInChildren<nAudio.MultiSoundObjectEmitter>();

        if(soundObjectEmitter)
        {
            // Slot 8 is the one this code treats as the landing sound.
            nAudio.SoundObject landObject = soundObjectEmitter.GetSoundObject(8);
            
            if(landObject)
            {
                landObject.ChangeParameter(0,m_landMaterial);
            }
        }
    }

    public virtual void PlaySound(nAudio.MultiSoundObjectEmitter soundObjectEmitter)
    {
        //Defined in derivated
    }

    public virtual void PlayOneShotSound(nAudio.MultiSoundObjectEmitter soundObjectEmitter)
    {
        //Defined in derivated
    }
}
