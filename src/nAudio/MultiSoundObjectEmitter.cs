/*
 * Holds an ordered list of SoundObjectEmitter components and drives them by list index, behind an
 * on/off switch. Each method checks the index range first, so out-of-range indexes do nothing.
 * While the switch is off, play, pause and unpause calls are ignored but Stop still works. Setting
 * Active to false stops every emitter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace nAudio
{
    public class MultiSoundObjectEmitter : MonoBehaviour
    {
        public List<SoundObjectEmitter> emitters = new List<SoundObjectEmitter>();

        /// <summary>
        /// Setting this field directly skips the stop-all that the Active setter performs.
        /// </summary>
        public bool IsActive = true;

        public bool Active
        {
            get
            {
                return IsActive;
            }
            set
            {
                IsActive = value;

                if (!IsActive)
                {
                    for (int i = 0; i < emitters.Count; i++)
                    {
                        Stop(i);
                    }
                }
            }
        }

        public SoundObject GetSoundObject(int index)
        {
            if (ValidIndex(index))
            {
                return emitters[index].SoundObject;
            }

            return null;
        }

        public bool ValidIndex(int index)
        {
            return (index >= 0 && index < emitters.Count);
        }

        public void Play(int index)
        {
            if (!IsActive) return;

            if (ValidIndex(index))
            {
                // Each emitter plays at its own transform, not at this object's transform.
                emitters[index].Play(emitters[index].transform);
            }
        }

        public void PlayOnce(int index)
        {
            if (!IsActive) return;

            if (ValidIndex(index))
            {
                emitters[index].PlayOnce(emitters[index].transform);
            }
        }

        public void PlayOneShot(int index)
        {
            if (!IsActive) return;

            if (ValidIndex(index))
            {
                emitters[index].PlayOneShot(emitters[index].transform);
            }
        }

        /// <summary>
        /// Stop has no IsActive check, so the Active setter can still stop the emitters after the
        /// flag has been cleared.
        /// </summary>
        public void Stop(int index)
        {
            if (ValidIndex(index))
            {
                emitters[index].Stop();
            }
        }

        public void Pause(int index)
        {
            if (!IsActive) return;

            if (ValidIndex(index))
            {
                emitters[index].Pause();
            }
        }

        public void UnPause(int index)
        {
            if (!IsActive) return;

            if (ValidIndex(index))
            {
                emitters[index].UnPause();
            }
        }
    }
}
