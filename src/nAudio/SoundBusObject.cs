/*
 * An asset that wraps an FMOD mixer bus found by path. OnStart resolves bus:/ plus the configured
 * name through the RuntimeManager. Until that succeeds, volume and mute changes only update the
 * stored values, because IsValid gates every call on the bus.
 */
using FMODUnity;
using UnityEngine;

namespace nAudio
{
    [CreateAssetMenu(menuName = "Audio/SoundBusObject")]
    public class SoundBusObject : ScriptableObject
    {
        [SerializeField] private string m_busName;

        private FMOD.Studio.Bus m_bus;

        [SerializeField] private float m_volume = 1;
        /// <summary>
        /// The runtime volume that Volume returns. It starts at 1 and changes only through the
        /// Volume setter.
        /// </summary>
        private float m_runtimeVolume = 1;

        [SerializeField] private bool m_mute;

        [SerializeField] private float m_volumeMax = 1;

        public bool IsValid => m_bus.isValid();

        public float Volume
        {
            get
            {
                return m_runtimeVolume;
            }
            set
            {
                // Example: with VolumeMax 1, setting 1.5 gives 1 and setting -0.2 gives 0.
                m_runtimeVolume = Mathf.Clamp(value, 0, VolumeMax);

                if (IsValid)
                {
                    m_bus.getVolume(out float getValue);
                    m_bus.setVolume(m_runtimeVolume);
                }
            }
        }

        public bool Mute
        {
            get
            {
                return m_mute;
            }
            set
            {
                m_mute = value;

                if (IsValid)
                {
                    m_bus.setMute(m_mute);
                }
            }
        }

        public float VolumeMax
        {
            get
            {
                return m_volumeMax;
            }
            set
            {
                m_volumeMax = value;
            }
        }

        public void OnStart()
        {
            try
            {
                m_bus = RuntimeManager.GetBus("bus:/" + m_busName);
            }
            catch
            {
                // On failure the warning is logged and m_bus keeps its previous handle.
                Debug.LogWarning("The Sound Bus " + name + " has no bus -> bus:/" + m_busName);
            }
        }

        [ExecuteInEditMode]
        public void OnValidate()
        {

        }
    }
}
