/*
 * Holds one named FMOD VCA volume as an asset. OnStart resolves the VCA handle from "vca:/" plus
 * the name. The Volume setter clamps the value, resolves the handle if it is still missing, then
 * applies the volume.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/*
 Parametric VCA Patch:
The Patch allow to set VCA easily in a scriptable object way.


    VCA Name leading to VCA path
    VCA base default value


    //Help FMOD
    https://www.fmod.com/docs/2.00/api/white-papers-vcas.html
*/

namespace nAudio
{
    [CreateAssetMenu(menuName = "Audio/SoundVCAObject")]
    public class SoundVCAObject : ScriptableObject
    {
        [SerializeField]
        private string m_vcaName;
        [SerializeField]
        private float m_volume = 1;
        /// <summary>
        /// The value Volume returns; it is kept even when no VCA handle exists.
        /// </summary>
        private  float m_runtimeVolume = 1;
        [SerializeField]
        private float m_volumeMax = 1;
        private FMOD.Studio.VCA m_vca;

        public bool IsValid { get { return m_vca.isValid(); } }
        public float Volume { get => m_runtimeVolume; set
            {
                // Clamped to 0..VolumeMax: with VolumeMax 1, a value of 1.3 becomes 1 and -0.2
                // becomes 0.
                m_runtimeVolume = Mathf.Clamp(value, 0, VolumeMax);
                if (IsValid == false)
                {
                    try
                    {
                        m_vca = RuntimeManager.GetVCA("vca:/" + m_vcaName);
                    }
                    catch
                    {
                        Debug.LogWarning("The Sound VCA " + name + " has no VCA -> vca:/" + m_vcaName);
                    }
                }
                if (IsValid == true)
                {
                    m_vca.setVolume(m_runtimeVolume);
                }
            } }
        public float VolumeMax { get => m_volumeMax; set => m_volumeMax = value; }

        /// <summary>
        /// A missing VCA is logged as a warning and the handle is left as it was, so Volume retries
        /// the lookup.
        /// </summary>
        public void OnStart()
        {
            try
            {
                m_vca = RuntimeManager.GetVCA("vca:/" + m_vcaName);
            }
            catch
            {
                Debug.LogWarning("The Sound VCA " + name + " has no VCA -> vca:/" + m_vcaName);
            }
        }


        [ExecuteInEditMode]
        public void OnValidate()
        {
        }
    }
}
