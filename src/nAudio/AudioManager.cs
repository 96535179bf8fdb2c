/*
 * A scene singleton that registers FMOD-backed SoundObject assets per bank, then plays, stops,
 * pauses and sets parameters on them by object, by name or by flat index. The first access to
 * Instance, or Awake, runs StartScriptableObject. That method starts the global parameters, VCAs
 * and buses, then creates, loads and name-indexes each bank's sounds into its Sounds dictionary.
 * Name lookups go through those dictionaries and index lookups through the bank lists read in
 * sequence. The soundsStarted map, keyed by sound name, records which events the manager has
 * started, which lets play, play-once and stop tell a tracked sound from an idle one.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

namespace nAudio
{
    /// <summary>
    /// Groups the sound assets of one bank. m_soundObjects is the serialized, ordered list used for
    /// loading and for index lookups; Sounds is a runtime name map filled from that list at startup
    /// and extended by Clone.
    /// </summary>
    [System.Serializable]
    public class BankSoundObject
    {
        public BankObject m_bankObject;
        [Header("Events")]
        public List<SoundObject> m_soundObjects = new List<SoundObject>();

        /// <summary>
        /// A Dictionary is not serialized by Unity, so this map is empty until
        /// StartScriptableObject or Clone fills it.
        /// </summary>
        public Dictionary<string, SoundObject> Sounds { get => sounds; set => sounds = value; }
        private Dictionary<string, SoundObject> sounds = new Dictionary<string, SoundObject>();
    }

    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for the singleton. ExistingInstance reads it directly, without the tag
        /// search and startup work that Instance may trigger.
        /// </summary>
        private static AudioManager instance;

        public static AudioManager ExistingInstance => instance;
        /// <summary>
        /// The lazy getter runs only while no instance is set: it looks up the object tagged
        /// AudioManager and runs startup on its AudioManager. It returns null when no tagged object
        /// exists.
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                if (!instance)
                {
                    if (GameObject.FindGameObjectWithTag("AudioManager"))
                    {
                        instance = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
                        instance.StartScriptableObject();
                    }
                }

                return instance;
            }
            set
            {
                AudioManager old = instance;
                instance = value;

                // Startup runs only when the previous instance was null or destroyed, so replacing
                // a live instance does not start the new one's assets.
                if (instance && old == null)
                {
                    instance.StartScriptableObject();
                }
            }
        }

        [Header("Audio VCA")]
        public List<SoundVCAObject> m_soundVCA = new List<SoundVCAObject>();

        [Header("Audio Bus")]
        public List<SoundBusObject> m_soundBus = new List<SoundBusObject>();

        [Header("Global Parameter")]
        public List<SoundGlobalParameter> m_globalSoundParameters = new List<SoundGlobalParameter>();

        [Header("Sounds")]
        public List<BankSoundObject> m_soundObjects = new List<BankSoundObject>();

        /// <summary>
        /// An entry means the manager started that sound's event and StopSound has not removed it
        /// yet. Clones get distinct names through Clone, so each clone gets its own entry.
        /// </summary>
        private Dictionary<string, SoundObject> soundsStarted = new Dictionary<string, SoundObject>();
        private List<BankObject> m_bankObjectsStarted = new List<BankObject>();

        [Header("Banks")]
        public List<BankObject> m_bankObjects = new List<BankObject>();

        /// <summary>
        /// The order of steps matters. Each sound is first bound to its bank with OnCreate and
        /// loaded; only after that is it put into Sounds under its asset name. Null list slots are
        /// skipped in both passes. Dictionary.Add throws if two sounds in one bank share a name.
        /// </summary>
        private void StartScriptableObject()
        {
            for (int i = 0; i < m_globalSoundParameters.Count; i++)
            {
                m_globalSoundParameters[i].Start();
            }

            for (int i = 0; i < m_soundVCA.Count; i++)
            {
                m_soundVCA[i].OnStart();
            }

            for (int i = 0; i < m_soundBus.Count; i++)
            {
                m_soundBus[i].OnStart();
            }

            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                for (int j = 0; j < m_soundObjects[i].m_soundObjects.Count; j++)
                {
                    if (m_soundObjects[i].m_soundObjects[j])
                    {
                        m_soundObjects[i].m_soundObjects[j].OnCreate(m_soundObjects[i].m_bankObject);
                        m_soundObjects[i].m_soundObjects[j].Load();
                    }
                    else
                    {
                        // The logged value is the bank index i, not the slot j.
                        Debug.Log("Index : " + i);
                    }
                }

                for (int j = 0; j < m_soundObjects[i].m_soundObjects.Count; j++)
                {
                    if (m_soundObjects[i].m_soundObjects[j])
                    {
                        m_soundObjects[i].Sounds.Add(m_soundObjects[i].m_soundObjects[j].name, m_soundObjects[i].m_soundObjects[j]);
                    }
                }
            }
        }

        public Marker Marker
        {
            get
            {
                return marker;
            }
            set
            {
                marker = value;
            }
        }

        public Dictionary<string, SoundObject> StartedObject
        {
            get
            {
                return soundsStarted;
            }
        }

        public bool triggerLock; public Marker marker;

        public void DestroySoundObject(SoundObject soundObject)
        {
            if (soundObject)
            {
                if (soundObject.CloneObject)
                {
                    soundObject.UnLoad();

                    for (int i = 0; i < m_soundObjects.Count; i++)
                    {
                        if (soundObject.BankObject == m_soundObjects[i].m_bankObject)
                        {
                            Debug.Log("SoundObject");
                            m_soundObjects[i].m_soundObjects.Remove(soundObject);

                            DestroyImmediate(soundObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matching compares BankObject references, and every entry with that bank is processed.
        /// Each non-null sound loads itself through SoundObject.Load.
        /// </summary>
        public void LoadBank(BankObject bankObject)
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (bankObject == m_soundObjects[i].m_bankObject)
                {
                    for (int j = 0; j < m_soundObjects[i].m_soundObjects.Count; j++)
                    {
                        if (m_soundObjects[i].m_soundObjects[j])
                        {
                            m_soundObjects[i].m_soundObjects[j].Load();
                        }
                    }
                }
            }
        }

        public void UnLoadBank(BankObject bankObject)
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (bankObject == m_soundObjects[i].m_bankObject)
                {
                    for (int j = 0; j < m_soundObjects[i].m_soundObjects.Count; j++)
                    {
                        if (m_soundObjects[i].m_soundObjects[j])
                        {
                            m_soundObjects[i].m_soundObjects[j].UnLoad();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unloads every sound of the matching bank, and also destroys clones and removes them from
        /// the list. The j-- step keeps the element that shifts into slot j from being skipped.
        /// Example: for [A, cloneB, C], at j=1 cloneB is removed and C moves to slot 1; j drops to
        /// 0 and the loop raises it back to 1, so C is visited.
        /// </summary>
        public void DestroyBank(BankObject bankObject)
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (bankObject == m_soundObjects[i].m_bankObject)
                {
                    for (int j = 0; j < m_soundObjects[i].m_soundObjects.Count; j++)
                    {
                        if (m_soundObjects[i].m_soundObjects[j])
                        {
                            m_soundObjects[i].m_soundObjects[j].UnLoad();

                            if (m_soundObjects[i].m_soundObjects[j].CloneObject)
                            {
                                DestroyImmediate(m_soundObjects[i].m_soundObjects[j]);
                                m_soundObjects[i].m_soundObjects.Remove(m_soundObjects[i].m_soundObjects[j]);

                                j--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the FMOD RuntimeManager by the bank's name, so the answer reflects FMOD's state,
        /// not anything this manager tracks.
        /// </summary>
        public bool BankIsLoaded(BankObject bankObject)
        {
            return FMODUnity.RuntimeManager.HasBankLoaded(bankObject.m_bankName);
        }

        /// <summary>
        /// Goes through the Instance setter, so startup runs when this object becomes the first
        /// instance. A second AudioManager leaves the existing one in place and starts nothing.
        /// </summary>
        private void Awake()
        {
            if (!instance)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Destroys each listed bank and then clears the singleton, so a later Instance access
        /// searches by tag again.
        /// </summary>
        public void OnDestroy()
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                m_soundObjects[i].m_bankObject.DestroyBank();
            }

            instance = null;
        }

        /// <summary>
        /// The copy is flagged CloneObject, which lets DestroySoundObject and DestroyBank delete it
        /// later. It is added to each matching bank's list and named after the original plus that
        /// bank's Sounds count plus one. Example: cloning Step when the bank's Sounds holds 3
        /// entries names the copy Step4. OnClone runs last, after the copy is registered.
        /// </summary>
        public SoundObject Clone(SoundObject soundObject)
        {
            SoundObject soundObj = Instantiate(soundObject);
            soundObj.CloneObject = true;

            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (m_soundObjects[i].m_bankObject == soundObject.BankObject)
                {
                    m_soundObjects[i].m_soundObjects.Add(soundObj);
                    soundObj.name = soundObject.name + (m_soundObjects[i].Sounds.Count + 1).ToString();
                    m_soundObjects[i].Sounds.Add(soundObj.name, soundObj);
                }
            }

            soundObj.OnClone(soundObject);

            return soundObj;
        }

        /// <summary>
        /// Searches the banks in list order and returns the first match, so a name present in two
        /// banks resolves to the earlier bank. Returns null when the name is not found.
        /// </summary>
        public SoundObject FindSoundObject(string soundName)
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (m_soundObjects[i].Sounds.TryGetValue(soundName, out SoundObject soundObject))
                {
                    return soundObject;
                }
            }

            return null;
        }

        /// <summary>
        /// The sound at this index when the banks' sound lists are read one after the other.
        /// </summary>
        private SoundObject FindSoundObject(int soundIndex)
        {
            for (int i = 0; i < m_soundObjects.Count; i++)
            {
                if (soundIndex >= 0 && soundIndex < m_soundObjects[i].m_soundObjects.Count)
                {
                    return m_soundObjects[i].m_soundObjects[soundIndex];
                }

                // Example: with bank lists of sizes 3 and 4, index 5 misses the first bank's range
                // 0..2, drops to 2, and returns element 2 of the second bank. Negative or
                // too-large indexes return null, and so does a null slot.
                soundIndex -= m_soundObjects[i].m_soundObjects.Count;
            }

            return null;
        }

        public void PlaySoundOnce(string soundName, Transform gameObjectTransform = null)
        {
            SoundObject soundObj = FindSoundObject(soundName);

            if (soundObj)
            {
                PlaySoundOnce(soundObj, gameObjectTransform);
            }
        }

        public void PlaySoundOnce(int soundIndex, Transform gameObjectTransform = null)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                PlaySoundOnce(soundObject, gameObjectTransform);
            }
        }

        /// <summary>
        /// Starts the event only when its name is absent from soundsStarted, so a tracked sound is
        /// left as it is. Without a transform, the manager's own position supplies the 3D
        /// attributes.
        /// </summary>
        public void PlaySoundOnce(SoundObject soundObject, Transform gameObjectTransform = null)
        {
            if (soundObject.IsValid)
            {
                if (!soundsStarted.TryGetValue(soundObject.name, out SoundObject sound))
                {
                    soundsStarted.Add(soundObject.name, soundObject);

                    if (gameObjectTransform)
                    {
                        soundObject.EventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObjectTransform.position));
                    }
                    else
                    {
                        soundObject.EventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
                    }

                    soundObject.EventInstance.start();

                    soundObject.OnPlay.Invoke();
                }
            }
        }

        public void PlaySound(string soundName, Transform gameObjectTransform = null)
        {
            SoundObject soundObj = FindSoundObject(soundName);

            if (soundObj)
            {
                PlaySound(soundObj, gameObjectTransform);
            }
        }

        public void PlaySound(int soundIndex, Transform gameObjectTransform = null)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                PlaySound(soundObject, gameObjectTransform);
            }
        }

        /// <summary>
        /// Restarts the sound. If the name is already tracked, the running instance is stopped with
        /// fade-out before start is called again; otherwise the name is registered. In both cases
        /// the position is set and OnPlay is raised.
        /// </summary>
        public void PlaySound(SoundObject soundObject, Transform gameObjectTransform = null)
        {
            if (soundObject.IsValid)
            {
                if (soundsStarted.TryGetValue(soundObject.name, out SoundObject sound))
                {
                    soundObject.EventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                }
                else
                {
                    soundsStarted.Add(soundObject.name, soundObject);
                }

                if (gameObjectTransform)
                {
                    soundObject.EventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObjectTransform.position));
                }
                else
                {
                    soundObject.EventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
                }

                soundObject.EventInstance.start();

                soundObject.OnPlay.Invoke();
            }
        }

        public void StopSound(string soundName)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                StopSound(soundObject, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        public void StopSound(int soundIndex)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                StopSound(soundObject, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }

        public void StopSound(string soundName, FMOD.Studio.STOP_MODE stopMode)
        {
            SoundObject soundObj = FindSoundObject(soundName);

            if (soundObj)
            {
                StopSound(soundObj, stopMode);
            }
        }

        /// <summary>
        /// Reports tracking, not FMOD playback state: the name stays in soundsStarted until
        /// StopSound removes it.
        /// </summary>
        public bool SoundObjectIsPlay(SoundObject soundObject)
        {
            return soundsStarted.TryGetValue(soundObject.name, out soundObject);
        }

        public void StopSound(int soundIndex, FMOD.Studio.STOP_MODE stopMode)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                StopSound(soundObject, stopMode);
            }
        }

        /// <summary>
        /// This overload stops immediately, while the name and index overloads without a mode use
        /// fade-out.
        /// </summary>
        public void StopSound(SoundObject soundObject)
        {
            StopSound(soundObject, FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        /// <summary>
        /// Acts only on tracked sounds. Unpausing after stop clears any pause left by PauseSound.
        /// The entry is removed and OnStop is raised even when the event instance is no longer
        /// valid.
        /// </summary>
        public void StopSound(SoundObject soundObject, FMOD.Studio.STOP_MODE stopMode)
        {
            if (soundsStarted.TryGetValue(soundObject.name, out SoundObject sound))
            {
                if (soundObject.IsValid)
                {
                    soundObject.EventInstance.stop(stopMode);
                    soundObject.EventInstance.setPaused(false);
                }

                soundsStarted.Remove(soundObject.name);
                soundObject.OnStop.Invoke();
            }
        }

        public void PauseSound(string soundName)
        {
            PauseSound(soundName, true);
        }

        public void PauseSound(int soundIndex)
        {
            PauseSound(soundIndex, true);
        }

        public void PauseSound(SoundObject soundObject)
        {
            PauseSound(soundObject, true);
        }

        public void PauseSound(string soundName, bool pause)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                PauseSound(soundObject, pause);
            }
        }

        public void PauseSound(int soundIndex, bool pause)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                PauseSound(soundObject, pause);
            }
        }

        /// <summary>
        /// Pausing leaves soundsStarted unchanged, so a paused sound still counts as started.
        /// </summary>
        public void PauseSound(SoundObject soundObject, bool pause)
        {
            if (soundObject.IsValid)
            {
                soundObject.EventInstance.setPaused(pause);
            }
        }

        public void UnPauseSound(string soundName)
        {
            PauseSound(soundName, false);
        }

        public void UnPauseSound(int soundIndex)
        {
            PauseSound(soundIndex, false);
        }

        public void UnPauseSound(SoundObject soundObject)
        {
            PauseSound(soundObject, false);
        }

        /// <summary>
        /// Parses sound,parameter,value from one string. For each of the first two parts, whether
        /// its first character is a digit decides between index lookup and name lookup. Example:
        /// 2,volume,0.5 gives sound index 2, parameter name volume and value 0.5, parsed with the
        /// invariant culture. The string needs at least three parts with non-empty first two, or
        /// the indexing throws.
        /// </summary>
        public void ChangeParameterValue(string str)
        {
            string[] array = str.Split(new char[] { char.Parse(",") });

            if (char.IsDigit(array[0][0]) && char.IsDigit(array[1][0]))
            {
                ChangeParameterValue(int.Parse(array[0]), int.Parse(array[1]), float.Parse(array[2], CultureInfo.InvariantCulture));
            }
            else if (char.IsDigit(array[0][0]) && !char.IsDigit(array[1][0]))
            {
                ChangeParameterValue(int.Parse(array[0]), array[1], float.Parse(array[2], CultureInfo.InvariantCulture));
            }
            else if (!char.IsDigit(array[0][0]) && !char.IsDigit(array[1][0]))
            {
                ChangeParameterValue(array[0], array[1], float.Parse(array[2], CultureInfo.InvariantCulture));
            }
            else if (!char.IsDigit(array[0][0]) && char.IsDigit(array[1][0]))
            {
                ChangeParameterValue(array[0], int.Parse(array[1]), float.Parse(array[2], CultureInfo.InvariantCulture));
            }
        }

        public void ChangeParameterValue(int soundIndex, int parameterIndex, float value)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                ChangeParameterValue(soundObject, parameterIndex, value);
            }
        }

        public void ChangeParameterValue(int soundIndex, string parameterName, float value)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                ChangeParameterValue(soundObject, parameterName, value);
            }
        }

        public void ChangeParameterValue(string soundName, int parameterIndex, float value)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                ChangeParameterValue(soundObject, parameterIndex, value);
            }
        }

        public void ChangeParameterValue(string soundName, string parameterName, float value)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                ChangeParameterValue(soundObject, parameterName, value);
            }
        }

        /// <summary>
        /// Applies only when the index is below the parameter count and the serialized
        /// m_isActivated flag is set; IsRuntimeActivated is not consulted. The value goes to FMOD
        /// unclamped, and the Params range and CurrentValue are not updated. Passing false for
        /// ignoreseekspeed keeps the parameter's seek speed.
        /// </summary>
        public void ChangeParameterValue(SoundObject soundObject, int parameterIndex, float value)
        {
            if (soundObject.m_parameters.Count > parameterIndex)
            {
                if (soundObject.m_parameters[parameterIndex].m_isActivated)
                {
                    soundObject.EventInstance.setParameterByName(soundObject.m_parameters[parameterIndex].m_parameterName, value, false);
                }
            }
        }

        /// <summary>
        /// Hands the first parameter with that name to the index overload, so the activation check
        /// applies there.
        /// </summary>
        public void ChangeParameterValue(SoundObject soundObject, string parameterName, float value)
        {
            for (int i = 0; i < soundObject.m_parameters.Count; i++)
            {
                if (soundObject.m_parameters[i].m_parameterName == parameterName)
                {
                    ChangeParameterValue(soundObject, i, value);
                    return;
                }
            }
        }

        public void PlayOneShot(string soundName, Vector3 position)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                PlayOneShot(soundObject, position);
            }
        }

        public void PlayOneShot(int soundIndex, Vector3 position)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                PlayOneShot(soundObject, position);
            }
        }

        /// <summary>
        /// Fire-and-forget through the FMOD RuntimeManager by event path. It uses neither the
        /// SoundObject's own instance nor soundsStarted, and it skips muted sounds.
        /// </summary>
        public void PlayOneShot(SoundObject soundObject, Vector3 position)
        {
            if (soundObject)
            {
                if (!soundObject.Mute)
                {
                    RuntimeManager.PlayOneShot(soundObject.Path, position);
                }
            }
        }

        public void PlayOneShot(string soundName, Transform transformSoundObject = null)
        {
            SoundObject soundObject = FindSoundObject(soundName);

            if (soundObject)
            {
                PlayOneShot(soundObject, transformSoundObject);
            }
        }

        public void PlayOneShot(int soundIndex, Transform transformSoundObject = null)
        {
            SoundObject soundObject = FindSoundObject(soundIndex);

            if (soundObject)
            {
                PlayOneShot(soundObject, transformSoundObject);
            }
        }

        public void PlayOneShot(SoundObject soundObject, Transform transformSoundObject = null)
        {
            // Falls back to the manager's position when no transform is given.
            if (!transformSoundObject)
            {
                PlayOneShot(soundObject, transform.position);
            }
            else
            {
                PlayOneShot(soundObject, transformSoundObject.position);
            }
        }
    }
}
