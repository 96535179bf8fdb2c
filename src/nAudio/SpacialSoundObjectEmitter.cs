/*
 * Adds parameterless Play, PlayOnce and PlayOneShot that pass this component's own transform to
 * the base emitter's versions.
 */
using UnityEngine;
namespace nAudio
{
    public class SpacialSoundObjectEmitter : SoundObjectEmitter
    {
        public void Play()
        {
            Play(transform);
        }
        public void PlayOnce()
        {
            PlayOnce(transform);
        }
        public void PlayOneShot()
        {
            PlayOneShot(transform);
        }
    }
}
