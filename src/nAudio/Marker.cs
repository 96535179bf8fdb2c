/*
 * Register attaches one shared static callback to a SoundObject's event instance, for timeline
 * markers only. When FMOD reports a marker, the callback searches the AudioManager's banks for the
 * SoundObject whose instance handle equals the pointer FMOD passes. It answers OK whether or not
 * one is found.
 */
using FMOD;
using FMOD.Studio;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.Events;

/*
 Timeline Marker Patch:
 Every SoundObject instance gets the FMOD timeline marker callback when it is loaded. A marker
 raises the SoundObject's OnMarker, then the marker event of the SoundObjectMarker that covers
 that SoundObject: BrikLDToPlay for the marker of that name, on which the level design bricks play
 their sound.
*/
namespace nAudio
{
    [System.Serializable]
    public class Marker
    {
        public const string BRIK_LD_TO_PLAY = "BrikLDToPlay";

        [System.Serializable]
        public class SoundObjectMarker
        {
            public SoundObject m_soundObject;
            public UnityEvent BrikLDToPlay = new UnityEvent();

            internal void OnMarker(string markerName)
            {
                if (markerName == BRIK_LD_TO_PLAY)
                {
                    BrikLDToPlay.Invoke();
                }
            }
        }

        public List<SoundObjectMarker> m_soundObjectMarkers = new List<SoundObjectMarker>();

        /// <summary>
        /// A static field keeps the delegate reachable, so it is not garbage-collected while FMOD
        /// holds it as a native function pointer.
        /// </summary>
        private static readonly EVENT_CALLBACK s_markerCallback = OnTimelineMarker;

        public SoundObjectMarker GetSoundObjectMarker(SoundObject soundObject)
        {
            // The first entry whose sound object is set and equal wins; null when none matches.
            return m_soundObjectMarkers.Find(item => item.m_soundObject != null && item.m_soundObject == soundObject);
        }

        public static void Register(SoundObject soundObject)
        {
            soundObject.EventInstance.setCallback(s_markerCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        private static RESULT OnTimelineMarker(EVENT_CALLBACK_TYPE type, System.IntPtr instancePtr, System.IntPtr parameterPtr)
        {
            AudioManager audioManager = AudioManager.Instance;
            if (type != EVENT_CALLBACK_TYPE.TIMELINE_MARKER || !audioManager)
            {
                return RESULT.OK;
            }

            // The parameter is read as marker properties only after the type check, since FMOD
            // passes those properties for a timeline marker.
            TIMELINE_MARKER_PROPERTIES properties = Marshal.PtrToStructure<TIMELINE_MARKER_PROPERTIES>(parameterPtr);
            string markerName = properties.name;
            foreach (BankSoundObject bank in audioManager.m_soundObjects)
            {
                foreach (SoundObject soundObject in bank.m_soundObjects)
                {
                    // The first SoundObject with the matching handle takes the marker and ends the
                    // search, so a later entry with the same instance is never reached.
                    if (soundObject && soundObject.EventInstance.handle == instancePtr)
                    {
                        soundObject.OnMarker.Invoke(properties);
                        SoundObjectMarker soundObjectMarker = audioManager.Marker.GetSoundObjectMarker(soundObject);
                        if (soundObjectMarker != null)
                        {
                            soundObjectMarker.OnMarker(markerName);
                        }
                        return RESULT.OK;
                    }
                }
            }
            return RESULT.OK;
        }
    }
}
