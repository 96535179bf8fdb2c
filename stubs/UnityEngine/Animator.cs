// Stand-in for the Unity engine (UnityEngine): a plain Animator. Parameters by name or hash;
// the controller asset's part (states, their length, transitions on a parameter or at the end of a
// state, and the StateMachineBehaviours of each state) is declared by the host. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        class State
        {
            public string name;
            public float length = 1f;
            public string next;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        class Transition
        {
            public string from, to;
            public int parameter;
            public bool value;
        }

        // The controller asset: shared by clones, as an asset is.
        List<State> m_States = new List<State>();
        List<Transition> m_Transitions = new List<Transition>();

        [NonSerialized] readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        [NonSerialized] readonly HashSet<int> m_Triggers = new HashSet<int>();
        [NonSerialized] State m_Current;
        [NonSerialized] float m_Time;
        [NonSerialized] string m_Pending;

        public float speed { get; set; } = 1f;

        /// <summary>A stable hash of a name (Unity's is a CRC; only stability matters here).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        // ---- the controller's part, declared by the host ----

        /// <summary>Declares a state: its length in seconds, and the state that follows when it ends (null: it loops).</summary>
        public void AddState(string name, float length = 1f, string next = null)
        {
            m_States.Add(new State { name = name, length = length, next = next });
        }

        /// <summary>From 'from' (null: any state) to 'to' when the trigger is set or the bool parameter equals 'value'.</summary>
        public void AddTransition(string from, string parameter, string to, bool value = true)
        {
            m_Transitions.Add(new Transition { from = from, to = to, parameter = StringToHash(parameter), value = value });
        }

        public void AddBehaviour(string state, StateMachineBehaviour behaviour) => Find(state).behaviours.Add(behaviour);

        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => m_States.SelectMany(s => s.behaviours).OfType<T>().ToArray();

        /// <summary>The name of the current state (the host's view).</summary>
        public string CurrentState => m_Current?.name;

        State Find(string name) => m_States.FirstOrDefault(s => s.name == name || StringToHash(s.name) == StringToHash(name))
                                   ?? throw new ArgumentException("No state " + name);

        // ---- parameters ----

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);
        public bool GetTrigger(int id) => m_Triggers.Contains(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        /// <summary>
        /// Any name or id serves as a parameter without being declared, and an unset one reads
        /// false or 0; Unity warns about a parameter the controller does not have.
        /// </summary>
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out bool v) && v;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        /// <summary>
        /// dampTime and deltaTime are ignored: the value is set at once, where Unity would move it
        /// toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out int v) ? v : 0;

        // ---- states ----

        /// <summary>Moves to the state at the next animator update, as Unity does.</summary>
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        /// <summary>
        /// The layer and normalizedTime are ignored: the state always starts from time 0 at the
        /// next Tick, where Unity would start it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { m_Pending = stateName; }
        /// <summary>
        /// A hash that no declared state has leaves nothing pending, so the call does nothing and
        /// logs nothing, unlike the string overload, whose unknown name is warned of in Tick.
        /// </summary>
        public void Play(int stateNameHash) { m_Pending = m_States.FirstOrDefault(s => StringToHash(s.name) == stateNameHash)?.name; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(m_Current);

        AnimatorStateInfo Info(State s) => s == null ? default : new AnimatorStateInfo
        {
            m_Name = s.name,
            normalizedTime = s.length > 0f ? m_Time / s.length : 1f
        };

        void Enter(State s)
        {
            if (m_Current != null)
                foreach (StateMachineBehaviour b in m_Current.behaviours.ToArray()) Safe(() => b.OnStateExit(this, Info(m_Current), 0));
            m_Current = s;
            m_Time = 0f;
            foreach (StateMachineBehaviour b in s.behaviours.ToArray()) Safe(() => b.OnStateEnter(this, Info(s), 0));
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>The animation phase of a frame: time advances, transitions are taken, OnStateUpdate runs.</summary>
        internal void Tick(float dt)
        {
            if (m_States.Count == 0) return;
            if (m_Current == null) Enter(m_States[0]);
            if (m_Pending != null)
            {
                string name = m_Pending;
                m_Pending = null;
                State s = m_States.FirstOrDefault(x => x.name == name);
                if (s != null) Enter(s);
                else Debug.LogWarning($"Animator.Play: no state {name}");
            }
            else m_Time += dt * speed;

            foreach (Transition t in m_Transitions)
            {
                if (t.from != null && t.from != m_Current.name) continue;
                if (t.to == m_Current.name) continue;
                bool fire = m_Triggers.Contains(t.parameter) || (m_Bools.TryGetValue(t.parameter, out bool b) && b == t.value);
                if (!fire) continue;
                m_Triggers.Remove(t.parameter);
                // Transitions are taken at once, with no blend time, and at most one per Tick,
                // where Unity blends between states over the transition's duration.
                Enter(Find(t.to));
                break;
            }
            if (m_Current.next != null && m_Time >= m_Current.length) Enter(Find(m_Current.next));
            foreach (StateMachineBehaviour b in m_Current.behaviours.ToArray()) Safe(() => b.OnStateUpdate(this, Info(m_Current), 0));
        }
    }
}
