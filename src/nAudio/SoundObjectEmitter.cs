/*
 * Plays a SoundObject for its game object. Play calls are skipped unless both the component's own
 * active flag and Unity's enabled state allow them; otherwise they are forwarded to the
 * SoundObject. When the sound object is marked not unique, the first read of the SoundObject
 * property swaps the shared asset for a runtime clone, and later calls drive that per-emitter
 * copy. Update can make the sound follow the transform, and disabling the component stops and
 * releases the instance.
 */
using FMOD.Studio;
using UnityEngine;
/*
 * 
 * A Sound Emitter attached to an object. Is a MonoBehaviour and should be attached to an object
 * SoundObjectEmitter has the capacity to clone the current SoundObject (it creates runtime SoundObject that is the same to the parent SoundObject). 
 * 
 */
namespace nAudio
{
    using Stop_MODE = FMOD.Studio.STOP_MODE;
    using UnityEngine.Events;

    public class SoundObjectEmitter : MonoBehaviour
    {
        [SerializeField]
        public SoundObject soundObject;
        [SerializeField]
        public bool soundObjectIsUnique = true;
        private bool isActive =true;
        public bool UpdateTransform;
        public UnityEvent OnInstanceCreated;
        public UnityEvent OnPlay;

        /// <summary>
        /// Setting false also stops the sound; setting true does not restart it.
        /// </summary>
        public bool Active { get => IsActive; 
            set {
                IsActive = value;
                if(!IsActive)
                    Stop();

            } 
        }
        /// <summary>
        /// Example: with soundObjectIsUnique false, the first read clones the asset, stores the
        /// clone, sets the flag true and fires OnInstanceCreated, and later reads return that
        /// clone. If cloning yields null, the field is left null and the flag stays false.
        /// </summary>
        public SoundObject SoundObject {
            get {
                if (soundObjectIsUnique == false)
                {
                    if (soundObject)
                    {
                        soundObject = soundObject.Clone();
                        if (soundObject)
                        {
                            soundObjectIsUnique = true;
                        }
                        else
                        {
                            soundObjectIsUnique = false;
                        }
                        if (soundObject)
                        {
                            OnInstanceCreated.Invoke();
                        }
                    }
                }
                return soundObject; 
            } 
        }
        /// <summary>
        /// Only replaces the field and leaves the uniqueness flag alone, so the new asset is cloned
        /// on the next read only if the flag is still false.
        /// </summary>
        public SoundObject Prefab { 
            set {
                soundObject = value;
            } 
        }

        public bool IsValid
        {
            get
            {
                if (!soundObject)
                    return false;

                return true;
            }
        }

        public bool IsActive { get => isActive; set => isActive = value; }

        /// <summary>
        /// Returns before OnPlay fires when inactive or disabled; otherwise OnPlay fires even if
        /// there is no SoundObject.
        /// </summary>
        public void Play(Transform transform = null)
        {
            if (!IsActive || !enabled)
                return;
            OnPlay.Invoke();
            if (SoundObject)
            {
                SoundObject.Play(transform);
            }
        }
        /// <summary>
        /// Goes through SoundObject.Play with a null transform, which reloads an invalid instance,
        /// rather than through SoundObject.PlayWithoutTransform.
        /// </summary>
        public void PlayWithoutTransform()
        {
            if (!IsActive || !enabled)
                return;
            if (SoundObject)
            {
                SoundObject.Play(null);
            }
        }

        public void PlayOnce(Transform transform = null)
        {
            if (!IsActive || !enabled)
                return;
            if (SoundObject)
            {
                SoundObject.PlayOnce(transform);
            }
        }
        public void PlayOneShot(Transform transform = null)
        {
            if (!IsActive || !enabled)
                return;
            if (SoundObject)
            {
                SoundObject.PlayOneShot(transform);
            }
        }
        /// <summary>
        /// Has no active or enabled check, so it stops the sound in any state.
        /// </summary>
        public void Stop()
        {
            if (SoundObject)
            {
                SoundObject.Stop();
            }

        }
        public void StopWithFadeOut()
        {
            if (!IsActive && enabled == true)
                return;
            if(soundObject)
            {
                soundObject.StopWithFadeOut();
            }
        }
        public void Pause()
        {
            if(SoundObject && enabled == true)
            {
                SoundObject.Pause();
            }
        }
        public void Pause(bool b)
        {
            if (!IsActive && enabled == true)
                return;

            if (SoundObject)
            {
                SoundObject.Pause(b);
            }
        }
        public void UnPause()
        {
            if (!IsActive && enabled == true)
                return;

            if (SoundObject)
            {
                SoundObject.UnPause();
            }

        } 
        /// <summary>
        /// Runs only while UpdateTransform is set and the sound is playing; reading SoundObject
        /// here can itself trigger the lazy clone.
        /// </summary>
        public void Update()
        {
            if (IsActive && SoundObject && SoundObject.IsPlaying && UpdateTransform)
            {
                SoundObject.Position = transform.position;
            }
        }

        /// <summary>
        /// Acts only while an AudioManager instance exists; after the release, the next Play
        /// reloads the instance.
        /// </summary>
        public void OnDisable()
        {
            if (AudioManager.ExistingInstance && SoundObject)
            {
                SoundObject.Stop();
                SoundObject.EventInstance.release();
            }
        }



    }

}
