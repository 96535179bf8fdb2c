/*
 * Serializable UnityEvent subclasses carrying a string or an FMOD timeline-marker argument, so
 * that such events can appear in the inspector.
 */
using FMOD.Studio;
using UnityEngine;
using FMODUnity;

namespace nAudio
{
    [System.Serializable]
    public class UnityStringEvent : UnityEngine.Events.UnityEvent<string>
    {

    }

    [System.Serializable]
    public class UnityTimelineMarkerEvent : UnityEngine.Events.UnityEvent<TIMELINE_MARKER_PROPERTIES>
    {

    }
}
