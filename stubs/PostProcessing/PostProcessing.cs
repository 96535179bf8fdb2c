// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): the volume,
// the layer, profiles holding effect settings, and the Bloom and Chromatic Aberration settings with
// their parameters. Written from the project's callers and the package's documentation: values are
// held and read back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public abstract class ParameterOverride
    {
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public FloatParameter threshold = new FloatParameter { value = 1f };
    }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>Adds a new settings object of type T (one per type) and returns it.</summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            if (HasSettings<T>()) throw new InvalidOperationException("The profile already holds " + typeof(T).Name + ".");
            T setting = CreateInstance<T>();
            setting.name = typeof(T).Name;
            settings.Add(setting);
            return setting;
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
                if (setting != null && setting.GetType() == typeof(T)) return true;
            return false;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting != null && setting.GetType() == typeof(T))
                {
                    outSetting = (T)setting;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;

        [NonSerialized] PostProcessProfile m_InternalProfile;

        /// <summary>This volume's own profile: on first read, a copy of sharedProfile (settings copied too), or a new empty one.</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    if (sharedProfile != null)
                    {
                        m_InternalProfile = Instantiate(sharedProfile);
                        for (int i = 0; i < m_InternalProfile.settings.Count; i++)
                            if (m_InternalProfile.settings[i] != null) m_InternalProfile.settings[i] = Instantiate(m_InternalProfile.settings[i]);
                    }
                    else m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                }
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }
    }

    public class PostProcessLayer : MonoBehaviour { }
}
