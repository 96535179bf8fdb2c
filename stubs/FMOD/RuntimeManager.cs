// Stand-in for FMOD's Unity integration (FMODUnity): RuntimeManager over the in-memory Studio
// system, RuntimeUtils, the inspector attributes and the not-found exceptions. Written from the
// project's callers and FMOD's public documentation. Nothing is heard.
using System;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem => new FMOD.Studio.System(Store.SystemHandle);

        // A path names something after its prefix ("event:/Music/Theme"), never a folder.
        static bool IsPath(string path, string prefix) =>
            path != null && path.Length > prefix.Length && path.StartsWith(prefix, StringComparison.Ordinal) && !path.EndsWith("/");

        public static EventInstance CreateInstance(string path)
        {
            if (!IsPath(path, "event:/")) throw new EventNotFoundException(path);
            return Store.Create(path);
        }

        /// <summary>A path that names no event is reported as a warning, as a fire-and-forget call cannot be caught.</summary>
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            if (!IsPath(path, "event:/"))
            {
                UnityEngine.Debug.LogWarning("[FMOD] Event not found: " + path);
                return;
            }
            EventInstance instance = CreateInstance(path);
            instance.set3DAttributes(position.To3DAttributes());
            instance.start();
            instance.release();
            Store.OneShots.Add((path, position));
        }

        // "bus:/" alone is the master bus.
        public static Bus GetBus(string path)
        {
            if (path != "bus:/" && !IsPath(path, "bus:/")) throw new BusNotFoundException(path);
            return new Bus(Store.GetOrAdd(Store.Buses, path).Handle);
        }

        public static VCA GetVCA(string path)
        {
            if (!IsPath(path, "vca:/")) throw new VCANotFoundException(path);
            return new VCA(Store.GetOrAdd(Store.Vcas, path).Handle);
        }

        public static void LoadBank(string bankName, bool loadSamples = false) { Store.LoadBank(bankName); }

        public static void UnloadBank(string bankName) { Store.UnloadBank(bankName); }

        public static bool HasBankLoaded(string loadedBank) => Store.HasBank(loadedBank);
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            var attributes = new ATTRIBUTES_3D();
            attributes.position = new VECTOR { x = pos.x, y = pos.y, z = pos.z };
            attributes.forward = new VECTOR { z = 1f };
            attributes.up = new VECTOR { y = 1f };
            return attributes;
        }
    }

    public class EventRefAttribute : PropertyAttribute { }

    public class BankRefAttribute : PropertyAttribute { }

    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("FMOD event not found: " + path) { }
    }

    public class BusNotFoundException : Exception
    {
        public BusNotFoundException(string path) : base("FMOD bus not found: " + path) { }
    }

    public class VCANotFoundException : Exception
    {
        public VCANotFoundException(string path) : base("FMOD VCA not found: " + path) { }
    }
}
