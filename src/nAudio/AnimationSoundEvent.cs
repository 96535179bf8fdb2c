/*
 * A thin MonoBehaviour relay that forwards a SoundObject argument to that SoundObject's own play,
 * stop and pause methods. Where the method takes a transform, it passes this component's transform
 * as the sound's position.
 */
using UnityEngine;

namespace nAudio
{
    public class AnimationSoundEvent : MonoBehaviour
    {
        public void Play(SoundObject soundObject)
        {
            soundObject.Play(transform);
        }

        /// <summary>
        /// Calls PlayWithoutTransform, so no position from this object is supplied.
        /// </summary>
        public void PlayWitoutTransform(SoundObject soundObject)
        {
            soundObject.PlayWithoutTransform();
        }

        public void PlayOnce(SoundObject soundObject)
        {
            soundObject.PlayOnce(transform);
        }

        public void PlayOneShot(SoundObject soundObject)
        {
            soundObject.PlayOneShot(transform);
        }

        public void Stop(SoundObject soundObject)
        {
            soundObject.Stop();
        }

        public void StopWithFadeOut(SoundObject soundObject)
        {
            soundObject.Stop();
        }

        public void Pause(SoundObject soundObject)
        {
            soundObject.Pause();
        }

        public void UnPause(SoundObject soundObject)
        {
            soundObject.UnPause();
        }
    }
}
