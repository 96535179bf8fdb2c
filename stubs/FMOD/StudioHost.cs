// Stand-in for FMOD's Unity integration (FMODUnity): the host-facing part, not in FMOD's API. The
// example and the tests read the in-memory Studio system's state here and raise timeline markers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Reads what the Studio system holds; everything is emptied by Engine.Reset.</summary>
    public static class StudioHost
    {
        /// <summary>One event instance, as the Studio system keeps it.</summary>
        public sealed class InstanceInfo
        {
            internal readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
            internal ATTRIBUTES_3D m_Attributes;
            internal IntPtr m_UserData;
            internal EVENT_CALLBACK m_Callback;
            internal EVENT_CALLBACK_TYPE m_CallbackMask;

            internal InstanceInfo(IntPtr handle, string path)
            {
                EventInstance = new EventInstance(handle);
                Path = path;
                Parameters = new ReadOnlyDictionary<string, float>(m_Parameters);
                m_Attributes = Vector3.zero.To3DAttributes();
            }

            /// <summary>The handle the game holds (for RaiseMarker).</summary>
            public EventInstance EventInstance { get; }
            public string Path { get; }
            /// <summary>Started and not stopped since (paused or not).</summary>
            public bool IsPlaying { get; internal set; }
            public bool IsPaused { get; internal set; }
            public bool IsReleased { get; internal set; }
            public float Volume { get; internal set; } = 1f;
            public Vector3 Position => new Vector3(m_Attributes.position.x, m_Attributes.position.y, m_Attributes.position.z);
            /// <summary>Parameters set on the instance (names case-insensitive).</summary>
            public IReadOnlyDictionary<string, float> Parameters { get; }
            /// <summary>How many times start() was called.</summary>
            public int StartCount { get; internal set; }
        }

        /// <summary>The live instances (created and not released), in creation order.</summary>
        public static IReadOnlyList<InstanceInfo> Instances => Store.Live.ToArray();

        /// <summary>Paths of the instances now playing and not paused.</summary>
        public static IEnumerable<string> Playing => Store.Live.Where(i => i.IsPlaying && !i.IsPaused).Select(i => i.Path).ToArray();

        /// <summary>Every RuntimeManager.PlayOneShot since the last reset.</summary>
        public static IReadOnlyList<(string path, Vector3 position)> OneShots => Store.OneShots.ToArray();

        /// <summary>A VCA's volume by path ("vca:/Music"); 1 for one never set.</summary>
        public static float VcaVolume(string path) => Store.FindByPath(Store.Vcas, path)?.Volume ?? 1f;

        /// <summary>A global parameter's value; 0 for one never set.</summary>
        public static float GlobalParameter(string name) =>
            name != null && Store.Globals.TryGetValue(name, out float v) ? v : 0f;

        /// <summary>
        /// The timeline reaching a marker: calls the instance's callback (when its mask has
        /// TIMELINE_MARKER) with a pointer to a TIMELINE_MARKER_PROPERTIES, valid during the call.
        /// Does nothing for an invalid handle.
        /// </summary>
        public static void RaiseMarker(EventInstance instance, string name, int position)
        {
            InstanceInfo info = Store.Instance(instance.handle);
            if (info == null) return;
            IntPtr text = Marshal.StringToCoTaskMemUTF8(name ?? "");
            IntPtr props = Marshal.AllocHGlobal(Marshal.SizeOf<TIMELINE_MARKER_PROPERTIES>());
            try
            {
                var marker = new TIMELINE_MARKER_PROPERTIES { name = new StringWrapper(text), position = position };
                Marshal.StructureToPtr(marker, props, false);
                Store.Fire(info, EVENT_CALLBACK_TYPE.TIMELINE_MARKER, props);
            }
            finally
            {
                Marshal.FreeHGlobal(props);
                Marshal.FreeCoTaskMem(text);
            }
        }
    }
}
