// Stand-in for FMOD Studio's C# API (FMOD.Studio): event instances, event descriptions, buses, VCAs
// and the Studio system's global parameters, kept in memory (Store, below). Written from the
// project's callers and FMOD's public documentation. Nothing is heard; an instance plays from
// start() until stop(), and both stop modes end in STOPPED at once.
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        STARTED = 0x00000008,
        STOPPED = 0x00000020,
        TIMELINE_MARKER = 0x00000800,
        ALL = 0xFFFFFFFF,
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    public struct TIMELINE_MARKER_PROPERTIES
    {
        public StringWrapper name;
        public int position;
    }

    public struct EventInstance
    {
        public IntPtr handle;

        public EventInstance(IntPtr ptr) { handle = ptr; }

        public bool isValid() => Store.Instance(handle) != null;

        // Starting a playing instance restarts it: it goes on playing.
        public RESULT start()
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.StartCount++;
            if (i.IsPlaying) return RESULT.OK;
            i.IsPlaying = true;
            Store.Fire(i, EVENT_CALLBACK_TYPE.STARTED, IntPtr.Zero);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            if (!i.IsPlaying) return RESULT.OK;
            i.IsPlaying = false;
            Store.Fire(i, EVENT_CALLBACK_TYPE.STOPPED, IntPtr.Zero);
            return RESULT.OK;
        }

        public RESULT release()
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            // Unlike FMOD, where release only marks the instance and destroys it once it has
            // stopped, this drops it at once: a playing instance becomes invalid immediately, and
            // no STOPPED callback follows.
            Store.Release(i);
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.IsPaused = paused;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            if (!(volume >= 0f)) return RESULT.ERR_INVALID_PARAM;
            i.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            volume = i == null ? 0f : i.Volume;
            return i == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.m_Attributes = attributes;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value) => getParameterByName(name, out value, out float _);

        // Parameter names are case-insensitive; one never set reads 0. Values apply at once, so
        // the final value is the value.
        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            value = finalvalue = 0f;
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            if (name == null) return RESULT.ERR_INVALID_PARAM;
            // Any name reads here, unlike FMOD, which returns ERR_EVENT_NOTFOUND for a name the
            // event does not define.
            i.m_Parameters.TryGetValue(name, out value);
            finalvalue = value;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            if (name == null) return RESULT.ERR_INVALID_PARAM;
            // Any name is stored here and ignoreseekspeed is ignored; FMOD returns
            // ERR_EVENT_NOTFOUND for a name the event lacks, and unless ignoreseekspeed is set it
            // moves a parameter that has a seek speed toward the value over time.
            i.m_Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT setUserData(IntPtr userdata)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.m_UserData = userdata;
            return RESULT.OK;
        }

        // A paused instance still reports PLAYING, as FMOD does.

        // Called at once, on the caller's thread, for STARTED, STOPPED and host-raised TIMELINE_MARKER.
        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
        {
            StudioHost.InstanceInfo i = Store.Instance(handle);
            if (i == null) return RESULT.ERR_INVALID_HANDLE;
            i.m_Callback = callback;
            i.m_CallbackMask = callbackmask;
            return RESULT.OK;
        }

    }

    public struct EventDescription
    {
        public IntPtr handle;

        public EventDescription(IntPtr ptr) { handle = ptr; }

        public bool isValid() => Store.DescriptionPath(handle) != null;

    }

    public struct Bus
    {
        public IntPtr handle;

        public Bus(IntPtr ptr) { handle = ptr; }

        public bool isValid() => Store.Find(Store.Buses, handle) != null;

        public RESULT getVolume(out float volume) => Mixer.GetVolume(Store.Find(Store.Buses, handle), out volume);

        public RESULT setVolume(float volume) => Mixer.SetVolume(Store.Find(Store.Buses, handle), volume);

        public RESULT setMute(bool mute)
        {
            Mixer m = Store.Find(Store.Buses, handle);
            if (m == null) return RESULT.ERR_INVALID_HANDLE;
            m.Mute = mute;
            return RESULT.OK;
        }
    }

    public struct VCA
    {
        public IntPtr handle;

        public VCA(IntPtr ptr) { handle = ptr; }

        public bool isValid() => Store.Find(Store.Vcas, handle) != null;

        public RESULT setVolume(float volume) => Mixer.SetVolume(Store.Find(Store.Vcas, handle), volume);
    }

    // The Studio system; here only its global parameters (case-insensitive names, unset ones read 0).
    public struct System
    {
        public IntPtr handle;

        public System(IntPtr ptr) { handle = ptr; }

        public bool isValid() => handle == Store.SystemHandle;

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (name == null) return RESULT.ERR_INVALID_PARAM;
            // Any name is accepted here, unlike FMOD, which returns ERR_EVENT_NOTFOUND for a
            // global parameter the project does not define.
            Store.Globals[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value) => getParameterByName(name, out value, out float _);

        public RESULT getParameterByName(string name, out float value, out float finalvalue)
        {
            value = finalvalue = 0f;
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (name == null) return RESULT.ERR_INVALID_PARAM;
            Store.Globals.TryGetValue(name, out value);
            finalvalue = value;
            return RESULT.OK;
        }
    }

    // A bus or a VCA, by path.
    internal sealed class Mixer
    {
        internal readonly IntPtr Handle;
        internal readonly string Path;
        internal float Volume = 1f;
        internal bool Mute;

        internal Mixer(IntPtr handle, string path) { Handle = handle; Path = path; }

        // A bus and a VCA read and set their volume alike; a released or unknown handle finds no mixer.
        internal static RESULT GetVolume(Mixer m, out float volume)
        {
            volume = m == null ? 0f : m.Volume;
            return m == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        internal static RESULT SetVolume(Mixer m, float volume)
        {
            if (m == null) return RESULT.ERR_INVALID_HANDLE;
            if (!(volume >= 0f)) return RESULT.ERR_INVALID_PARAM;
            m.Volume = volume;
            return RESULT.OK;
        }
    }

    // The in-memory Studio system: live instances, event descriptions, buses, VCAs, global
    // parameters, loaded banks and the one-shots played. Emptied when the engine resets; handles
    // are never reused, so a handle kept across a reset is simply invalid.
    internal static class Store
    {
        internal static readonly IntPtr SystemHandle = new IntPtr(1);
        static long s_NextHandle = 1;

        internal static readonly List<StudioHost.InstanceInfo> Live = new List<StudioHost.InstanceInfo>();
        static readonly Dictionary<IntPtr, StudioHost.InstanceInfo> s_Instances = new Dictionary<IntPtr, StudioHost.InstanceInfo>();
        static readonly Dictionary<IntPtr, string> s_Descriptions = new Dictionary<IntPtr, string>();
        internal static readonly Dictionary<IntPtr, Mixer> Buses = new Dictionary<IntPtr, Mixer>();
        internal static readonly Dictionary<IntPtr, Mixer> Vcas = new Dictionary<IntPtr, Mixer>();
        internal static readonly Dictionary<string, float> Globals = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<string> Banks = new List<string>();
        static readonly Dictionary<string, int> s_BankLoads = new Dictionary<string, int>();
        internal static readonly List<(string path, Vector3 position)> OneShots = new List<(string, Vector3)>();

        static Store() { Engine.OnReset += Clear; }

        static void Clear()
        {
            foreach (StudioHost.InstanceInfo i in Live) i.IsReleased = true;
            Live.Clear();
            s_Instances.Clear();
            s_Descriptions.Clear();
            Buses.Clear();
            Vcas.Clear();
            Globals.Clear();
            Banks.Clear();
            s_BankLoads.Clear();
            OneShots.Clear();
        }

        static IntPtr NewHandle() => new IntPtr(++s_NextHandle);

        internal static EventInstance Create(string path)
        {
            var info = new StudioHost.InstanceInfo(NewHandle(), path);
            s_Instances.Add(info.EventInstance.handle, info);
            Live.Add(info);
            return info.EventInstance;
        }

        internal static StudioHost.InstanceInfo Instance(IntPtr handle) =>
            s_Instances.TryGetValue(handle, out StudioHost.InstanceInfo i) ? i : null;

        internal static void Release(StudioHost.InstanceInfo i)
        {
            i.IsReleased = true;
            s_Instances.Remove(i.EventInstance.handle);
            Live.Remove(i);
        }

        internal static void Fire(StudioHost.InstanceInfo i, EVENT_CALLBACK_TYPE type, IntPtr parameters)
        {
            if (i.m_Callback != null && (i.m_CallbackMask & type) == type)
                i.m_Callback(type, i.EventInstance.handle, parameters);
        }

        internal static EventDescription Description(string path)
        {
            foreach (KeyValuePair<IntPtr, string> d in s_Descriptions)
                if (d.Value == path) return new EventDescription(d.Key);
            IntPtr h = NewHandle();
            s_Descriptions.Add(h, path);
            return new EventDescription(h);
        }

        internal static string DescriptionPath(IntPtr handle) => s_Descriptions.TryGetValue(handle, out string p) ? p : null;

        internal static Mixer Find(Dictionary<IntPtr, Mixer> table, IntPtr handle) =>
            table.TryGetValue(handle, out Mixer m) ? m : null;

        internal static Mixer FindByPath(Dictionary<IntPtr, Mixer> table, string path) =>
            table.Values.FirstOrDefault(m => m.Path == path);

        internal static Mixer GetOrAdd(Dictionary<IntPtr, Mixer> table, string path)
        {
            Mixer m = FindByPath(table, path);
            if (m == null)
            {
                m = new Mixer(NewHandle(), path);
                table.Add(m.Handle, m);
            }
            return m;
        }

        // Banks are counted: each load needs its unload, as in the Unity integration.
        internal static void LoadBank(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            s_BankLoads.TryGetValue(name, out int n);
            if (n == 0) Banks.Add(name);
            s_BankLoads[name] = n + 1;
        }

        internal static void UnloadBank(string name)
        {
            if (name == null || !s_BankLoads.TryGetValue(name, out int n)) return;
            if (n > 1)
            {
                s_BankLoads[name] = n - 1;
                return;
            }
            s_BankLoads.Remove(name);
            Banks.Remove(name);
        }

        internal static bool HasBank(string name) => name != null && s_BankLoads.ContainsKey(name);
    }
}
