/*
 * Wraps one FMOD Studio event as a Unity asset. Load creates the event instance from the stored
 * path, applies the mute state and sends the values of runtime-activated parameters; UnLoad stops
 * and releases it. Play, stop, pause and parameter calls go to the AudioManager singleton with
 * this object, then repeat on every registered clone, so one base asset drives all its runtime
 * copies. OnClone registers a clone and copies the base's bank, mute and parameter state to it
 * before loading. Update re-sends any runtime-activated parameter whose value in FMOD differs from
 * the stored one.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using nAudio;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
namespace nAudio
{
    [CreateAssetMenu(menuName = "Audio/SoundObject")]
    public class SoundObject : ScriptableObject
    {
        /// <summary>
        /// Event path that Load passes to RuntimeManager.CreateInstance; if the path cannot be
        /// resolved, Load catches the error and only logs it.
        /// </summary>
        [SerializeField]
        [EventRef]
        private string m_path;

        //Runtime or Temporary Change
        private bool runtimeMute = false;
        /// <summary>
        /// Starting mute state; OnCreate copies it into the runtime mute flag, so runtime mute
        /// changes begin from it after each creation.
        /// </summary>
        private bool baseMute = false;
        private bool cloneObject = false;

        //FMOD instance object
        FMOD.Studio.EventInstance m_eventInstance;
        
        BankObject bankObject;
        SoundObject m_baseSoundObject;
        public List<Params> m_parameters = new List<Params>();
        /// <summary>
        /// Runtime copies driven by this object. Every play, stop, pause and parameter call made
        /// here is repeated on each entry, and recursively through their own clones. OnCreate and
        /// OnClone prune destroyed entries.
        /// </summary>
        private List<SoundObject> clones = new List<SoundObject>();
        public List<SoundObject> dependencySoundObject = new List<SoundObject>();
        public UnityTimelineMarkerEvent OnMarker = new UnityTimelineMarkerEvent();
        public UnityEvent OnStop;
        public UnityEvent OnPlay;
        /// <summary>
        /// Tells whether Load produced a live FMOD handle; it turns false again after the handle is
        /// released, and Play and PlayOnce use that to reload.
        /// </summary>
        public bool IsValid { get { return EventInstance.isValid();  } }

        public EventInstance EventInstance { get => m_eventInstance; private set => m_eventInstance = value; }
        public string Path { get => m_path; }
        /// <summary>
        /// Mute works through the instance volume: 0 when muted and 1 otherwise. With no valid
        /// instance only the flag is stored, and Load applies it later.
        /// </summary>
        public bool Mute
        {
            get => runtimeMute;
            set
            {
                runtimeMute = value;
                if(runtimeMute)
                {
                    if(m_eventInstance.isValid())
                    {
                        m_eventInstance.setVolume(0);
                    }
                }
                else
                {
                    if(m_eventInstance.isValid())
                    {
                        m_eventInstance.setVolume(1);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the same instance volume as Mute but keeps a separate flag, which OnCreate copies
        /// into the runtime mute.
        /// </summary>
        public bool BaseMute
        {
            get => baseMute;
            set
            {
                baseMute = value;
                if (baseMute)
                {
                    if (m_eventInstance.isValid())
                    {
                        m_eventInstance.setVolume(0);
                    }
                }
                else
                {
                    if (m_eventInstance.isValid())
                    {
                        m_eventInstance.setVolume(1);
                    }
                }
            }
        }

        public bool IsPlaying { get => AudioManager.Instance.SoundObjectIsPlay(this); }

        [ExecuteInEditMode]
        public void OnValidate()
        {
        }
        public Vector3 Position
        {
            set
            {
                if (EventInstance.isValid())
                {
                    EventInstance.set3DAttributes(value.To3DAttributes());
                }
            }
        }
        /// <summary>
        /// Called with the owning bank. Resets runtime mute to the base mute and lets each
        /// parameter run its own creation step before any Load.
        /// </summary>
        public void OnCreate(BankObject _bankObject)
        {
            bankObject = _bankObject;
            // Unity's overloaded equality makes destroyed clones compare equal to null, so this
            // drops them.
            clones.RemoveAll(item => item == null);
            runtimeMute = BaseMute;
            for (int i = 0; i < m_parameters.Count; i++) 
            { 
                m_parameters[i].OnCreate();
            }
        }
        public void Load()
        {

            //Init Event Instance
            try
            {
                // If creation throws on a bad path, the catch below logs it and the rest of the
                // setup is skipped.
                EventInstance = FMODUnity.RuntimeManager.CreateInstance(Path);
                Marker.Register(this);

                EventInstance.set3DAttributes(Vector3.zero.To3DAttributes());
                // Re-runs the Mute setter so the new instance gets volume 0 or 1 from the stored
                // flag.
                Mute = Mute;

                // Resets each parameter's runtime activation to its serialized flag, which also
                // reaches the clones. Only activated parameters have their current value sent to
                // FMOD.
                for (int i = 0; i < m_parameters.Count; i++)
                {
                    SetActive(i, m_parameters[i].m_isActivated); 
                    if (m_parameters[i].IsRuntimeActivated == true)
                    {
                        AudioManager.Instance.ChangeParameterValue(this, i, m_parameters[i].CurrentValue);
                    }
                }
            }
            catch
            {
                UnityEngine.Debug.Log ("The Sound Object " + this.name+ " has an Invalid Path -> "+ Path);
            }
        }
        /// <summary>
        /// Stops with fade-out, which also stops the clones, then clears the user data pointer and
        /// releases the handle; any exception is swallowed.
        /// </summary>
        public void UnLoad()
        {
            try
            {
                if (m_eventInstance.isValid())
                {
                    Stop();
                    //UserData
                    EventInstance.setUserData(IntPtr.Zero);
                    //Release
                    EventInstance.release();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Values are copied by index, so this object's parameter list must be at least as long as
        /// the base's. Activation and current values are copied before Load, so Load sends the
        /// copied values for parameters that end up activated.
        /// </summary>
        public void OnClone(SoundObject baseSoundObject)
        {
            baseSoundObject.clones.RemoveAll(item => item == null);

            m_baseSoundObject = baseSoundObject;
            // Once registered, this clone receives every later play, stop or parameter call made
            // on the base.
            baseSoundObject.AddClone(this);
            BankObject = baseSoundObject.BankObject;
            Mute = baseSoundObject.Mute;
            for (int i = 0; i < m_parameters.Count; i++)
            {
                m_parameters[i].IsRuntimeActivated = baseSoundObject.m_parameters[i].m_isActivated;
                if (m_parameters[i].IsRuntimeActivated == true)
                {
                    m_parameters[i].CurrentValue = baseSoundObject.m_parameters[i].CurrentValue;
                }
            }
            Load();
        }
        /// <summary>
        /// Recurses into live clones, so one call updates the whole clone tree at the same index.
        /// </summary>
        public void SetActive(int ParameterIndex, bool actived)
        {
            m_parameters[ParameterIndex].IsRuntimeActivated = actived;
            for (int i = 0; i < clones.Count; i++)
            {
                if (clones[i])
                {
                    clones[i].SetActive(ParameterIndex, actived);
                }
            }
        }

        public void AddClone(SoundObject clone)
        {
            clones.Add(clone);
        }

        public void ResetCloneList()
        {
            clones.Clear();
        }

        public int CountClone()
        {
            return clones.Count;
        }

        /// <summary>
        /// Pushes this object's stored value, not a caller's, so clones receive the value after
        /// clamping.
        /// </summary>
        public void UpdateCloneParameter(int indexParameter)
        {
            for (int i = 0; i < clones.Count; i++)
            {
                clones[i].ChangeParameter(indexParameter, m_parameters[indexParameter].CurrentValue);
            }
        }

        /// <summary>
        /// Shorthand for the singleton; the methods below test its truth value before each call
        /// into the manager.
        /// </summary>
        AudioManager AudioManager => AudioManager.Instance;

        public BankObject BankObject { get => bankObject; set => bankObject = value; }
        public SoundObject BaseSoundObject { get => m_baseSoundObject; set => m_baseSoundObject = value; }
        public bool CloneObject { get => cloneObject; set => cloneObject = value; }

        public SoundObject Clone()
        {
            if (AudioManager)
            {
                return AudioManager.Instance.Clone(this);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the other play methods, this plays clones only when the manager exists, and it
        /// does not reload an invalid instance.
        /// </summary>
        public void PlayWithoutTransform()
        {
            if (AudioManager)
            {
                AudioManager.Instance.PlaySound(this, null);

                foreach (var t in clones)
                {
                    t.PlayWithoutTransform();
                }
            }
        }

        public void PlayOneShotWithoutTransform()
        {
            if (AudioManager)
            {

                AudioManager.Instance.PlayOneShot(this, null);

            }

            foreach (var t in clones)
            {
                t.PlayOneShotWithoutTransform();
            }
        }

        /// <summary>
        /// Clones get the same transform and are played even when the manager is absent; each one
        /// reloads itself in the same way.
        /// </summary>
        public void Play(Transform transform)
        {
            //Load the event instance if it's not valid (can be caused by a stop event )
            if (AudioManager)
            {
                if(IsValid == false)
                {
                    Load();
                }
                AudioManager.Instance.PlaySound(this, transform);
            }

            foreach (var t in clones)
            {
                t.Play(transform);
            }
        }
        public void PlayOnce(Transform transform = null)
        {
            if (AudioManager)
            {
                if (IsValid == false)
                {
                    Load();
                }

                AudioManager.Instance.PlaySoundOnce(this, transform);
            }
            foreach (var t in clones)
            {
                t.PlayOnce(transform);
            }
        }
        /// <summary>
        /// Uses ALLOWFADEOUT, so it behaves like StopWithFadeOut; pass a STOP_MODE to the overload
        /// below to stop immediately.
        /// </summary>
        public void Stop()
        {
            if (AudioManager)
            {
                AudioManager.Instance.StopSound(this, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            foreach (var t in clones)
            {
                t.Stop();
            }
        }

        public void StopWithFadeOut()
        {
            if (AudioManager)
            {
                
                AudioManager.Instance.StopSound(this, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            foreach (var t in clones)
            {
                t.StopWithFadeOut();
            }
        }
        public void Stop(FMOD.Studio.STOP_MODE stopMode)
        {
            if (AudioManager)
            {
                AudioManager.Instance.StopSound(this, stopMode);
            }
            foreach (var t in clones)
            {
                t.Stop(stopMode);
            }
        }
        public void Pause()
        {
            if (AudioManager)
            {
                AudioManager.Instance.PauseSound(this);
            }
            foreach (var t in clones)
            {
                t.Pause();
            }
        }
        public void Pause(bool pause)
        {
            if (AudioManager)
            {
                AudioManager.Instance.PauseSound(this, pause);
            }
            foreach (var t in clones)
            {
                t.Pause(pause);
            }
        }
        public void UnPause()
        {
            if (AudioManager)
            {
                AudioManager.Instance.UnPauseSound(this);
            }
            foreach (var t in clones)
            {
                t.UnPause();
            }
        }
        public void PlayOneShot(Transform transform = null)
        {
            if (AudioManager)
            {
                AudioManager.Instance.PlayOneShot(this, transform);
            }
            foreach (var t in clones)
            {
                t.PlayOneShot(transform);
            }
        }
        /// <summary>
        /// Clamps into the parameter's range: with min 0 and max 1, a value of 1.5 is stored and
        /// sent as 1. Clones are updated afterwards from the stored value in every case.
        /// </summary>
        public void ChangeParameter(int parameterIndex, float value)
        {
            if (AudioManager == true && m_parameters.Count > parameterIndex)
            {
                m_parameters[parameterIndex].CurrentValue = Mathf.Clamp(value, m_parameters[parameterIndex].m_minValue, m_parameters[parameterIndex].m_maxValue);
                AudioManager.Instance.ChangeParameterValue(this, parameterIndex, m_parameters[parameterIndex].CurrentValue);
            }
            UpdateCloneParameter(parameterIndex);
        }

        /// <summary>
        /// Reads the live value from FMOD by parameter name, not the stored CurrentValue. Returns
        /// -1 when the manager is missing or the index is out of range.
        /// </summary>
        public float Getparameter(int index)
        {
            if(AudioManager == true && m_parameters.Count > index)
            {
                float value;
                EventInstance.getParameterByName(m_parameters[index].m_parameterName, out value);
                return value;
            }
            return -1;
        }

        /// <summary>
        /// Accepts "index,value" or "name,value", with the number in invariant culture. "2,0.5"
        /// sets parameter 2 to 0.5, while "Speed,0.5" is looked up by name. Fewer than two fields
        /// do nothing, fields after the second are ignored, and a non-numeric value makes
        /// float.Parse throw.
        /// </summary>
        public void ChangeParameter(string text)
        {
            string[] splitText = text.Split(',');

            if (splitText.Length < 2) return;

            float value = float.Parse(splitText[1], CultureInfo.InvariantCulture);

            if (int.TryParse(splitText[0], out int index))
            {
                ChangeParameter(index, value);
            }
            else
            {
                ChangeParameter(splitText[0], value);
            }
        }
        /// <summary>
        /// Uses the same format but always treats the first field as a name, so a numeric name is
        /// never read as an index.
        /// </summary>
        public void ChangeParameterWithName(string text)
        {
            string[] splitText = text.Split(',');

            if (splitText.Length < 2) return;

            string Parameter = splitText[0];
            float value = float.Parse(splitText[1], CultureInfo.InvariantCulture);
            ChangeParameter(Parameter, value);
        }
        /// <summary>
        /// The first parameter with a matching name wins; an unknown name changes nothing.
        /// </summary>
        public void ChangeParameter(string parameterName, float value)
        {
            for (int i = 0; i < m_parameters.Count; i++)
            {
                if (m_parameters[i].m_parameterName == parameterName)
                {
                    ChangeParameter(i,value);
                    return;
                }
            }
        }
        public Params GetParameter(string parameterName)
        {
            for (int i = 0; i < m_parameters.Count; i++)
            {
                if (m_parameters[i].m_parameterName == parameterName)
                {
                    return m_parameters[i];
                }
            }

            return null;
        }

        /// <summary>
        /// On each call, reads every parameter from FMOD and re-sends the stored value for
        /// runtime-activated ones that differ, keeping FMOD at CurrentValue. Parameters that are
        /// not activated keep whatever FMOD holds.
        /// </summary>
        public void Update()
        {
            if (IsValid)
            {
                for (int i = 0; i < m_parameters.Count; i++)
                {
                    float value = 0;
                    m_eventInstance.getParameterByName(m_parameters[i].m_parameterName,out value);
                    if (m_parameters[i].CurrentValue != value && m_parameters[i].IsRuntimeActivated == true)
                    {
                        AudioManager.Instance.ChangeParameterValue(this, i, m_parameters[i].CurrentValue);
                    }
                }
            }
        }
        
    }
}
