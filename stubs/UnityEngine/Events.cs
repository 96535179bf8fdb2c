// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent. What the inspector
// wires is persistent (the host adds it with AddPersistentListener); AddListener adds runtime
// listeners, the only ones RemoveAllListeners removes. Invoke calls the persistent ones first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_PersistentCalls = new List<Delegate>();
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        protected void AddPersistent(Delegate d) { if (d != null) m_PersistentCalls.Add(d); }
        protected Delegate[] Calls() => m_PersistentCalls.Concat(m_Listeners).ToArray();
        protected void Remove(Delegate d) { int i = m_Listeners.LastIndexOf(d); if (i >= 0) m_Listeners.RemoveAt(i); }
        public void RemoveAllListeners() => m_Listeners.Clear();

        /// <summary>A copy for Instantiate: listeners on objects of the cloned hierarchy move to the copies.</summary>
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.m_PersistentCalls = CloneCalls(m_PersistentCalls, remap);
            copy.m_Listeners = CloneCalls(m_Listeners, remap);
            return copy;
        }

        static List<Delegate> CloneCalls(List<Delegate> calls, Func<object, object> remap) => calls.Select(d =>
        {
            object target = remap(d.Target);
            return target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
        }).ToList();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        /// <summary>The inspector's wiring, for the host: kept by RemoveAllListeners.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        /// <summary>The inspector's wiring, for the host: kept by RemoveAllListeners.</summary>
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
