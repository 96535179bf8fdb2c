// Stand-in for the Unity engine (UnityEngine): the player loop. This is the host-facing part:
// the example and the tests build objects, then call Engine.Step to run frames with simulated
// time, and Engine.Reset to empty the world. Frame order and lifecycle are Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly HashSet<Object> s_PendingDestroy = new HashSet<Object>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static GameObject s_PrefabRoot;
        static int s_Order;
        static double s_FixedAccumulator;
        static bool s_InEndOfFrame;

        /// <summary>Runs at the start of every frame, before anything else (input devices use it).</summary>
        public static event Action BeforeFrame;
        /// <summary>Runs when the world is reset (stand-ins clear their own state).</summary>
        public static event Action OnReset;

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The parent of host-built prefabs: inactive and outside the scene, as prefab assets are.</summary>
        public static Transform PrefabRoot
        {
            get
            {
                if (s_PrefabRoot == null)
                {
                    s_PrefabRoot = new GameObject("<prefabs>");
                    s_PrefabRoot.m_ActiveSelf = false;
                    s_PrefabRoot.m_DontDestroyOnLoad = true;
                }
                return s_PrefabRoot.transform;
            }
        }

        /// <summary>What SceneManager.LoadScene(name) builds (scenes are not written: the host registers them).</summary>
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        internal static Action SceneBuilder(string name) => s_Scenes.TryGetValue(name, out Action a) ? a : null;

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            BeforeFrame?.Invoke();
            RunPendingStarts();

            s_FixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                ForEachActive("FixedUpdate");
                if (Physics2D.autoSimulation) Physics2D.Step(Time.fixedDeltaTime);
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.m_Wait is WaitForFixedUpdate);
                Time.EndFixedStep();
                RunPendingStarts();
            }

            RunPendingStarts();
            ForEachActive("Update");
            ResumeCoroutines(IsDueInUpdate);
            RunTimers();
            foreach (Animator a in ActiveComponents<Animator>()) a.Tick(Time.deltaTime);
            foreach (ParticleSystem p in ActiveComponents<ParticleSystem>()) p.Tick(Time.deltaTime);
            ForEachActive("LateUpdate");
            s_InEndOfFrame = true;
            ResumeCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            s_InEndOfFrame = false;
            FlushDestroyQueue();
            SceneManagement.SceneManager.ProcessPendingLoad();
            if (Application.s_QuitPending) Quit();
        }

        /// <summary>The engine's quit: OnApplicationQuit to every behaviour, then PlayerPrefs saved.</summary>
        public static void Quit()
        {
            Application.s_QuitPending = false;
            foreach (MonoBehaviour mb in s_Components.OfType<MonoBehaviour>().ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) SendMessageTo(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Empties the world between tests: every object is destroyed, time and stand-ins start over.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.Where(g => !g.m_Destroyed && g.transform.parent == null).ToArray())
                DestroyNow(go);
            s_GameObjects.Clear();
            s_Components.Clear();
            s_Assets.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_PendingDestroy.Clear();
            s_Timers.Clear();
            s_Scenes.Clear();
            s_PrefabRoot = null;
            s_FixedAccumulator = 0;
            QuitRequested = false;
            Application.s_QuitPending = false;
            Time.Reset();
            Random.InitState(0);
            OnReset?.Invoke();
        }

        // ---- registry ----

        internal static void Register(GameObject go) { go.m_Order = ++s_Order; s_GameObjects.Add(go); }
        internal static void RegisterAsset(ScriptableObject so) { s_Assets.Add(so); }

        internal static bool IsPrefab(GameObject go) => s_PrefabRoot != null && go.transform.root == s_PrefabRoot.transform;

        internal static IEnumerable<GameObject> LiveGameObjects() =>
            s_GameObjects.Where(g => !g.m_Destroyed && !IsPrefab(g)).ToArray();

        /// <summary>
        /// Unlike Unity's FindObjectsOfType, GameObjects are returned only when includeInactive is
        /// true. In that case, components and GameObjects under PrefabRoot are included too, though
        /// Unity's search leaves prefab assets out.
        /// </summary>
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy) &&
                    (includeInactive || !IsPrefab(c.gameObject)))
                    yield return c;
            if (type == typeof(GameObject) && includeInactive)
                foreach (GameObject g in s_GameObjects.ToArray()) if (!g.m_Destroyed) yield return g;
            foreach (ScriptableObject so in s_Assets.ToArray())
                if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
        }

        /// <summary>Enabled components of a type on active objects, in creation order.</summary>
        public static T[] ActiveComponents<T>() where T : Component =>
            s_Components.Where(c => !c.m_Destroyed && c is T && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                .Cast<T>().ToArray();

        // ---- lifecycle ----

        internal static void ComponentRegistered(Component c) => s_Components.Add(c);

        internal static void ComponentAdded(Component c)
        {
            s_Components.Add(c);
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                SendMessageTo(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                SendMessageTo(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                SendMessageTo(mb, "OnDisable");
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            var objects = new List<GameObject>();
            Collect(go, objects);
            foreach (GameObject g in objects)
            {
                if (g.m_Destroyed || g.activeInHierarchy != active) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (active) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.m_Children.ToArray())
                if (c.gameObject.m_ActiveSelf) Collect(c.gameObject, into);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (enabled) Activate(mb); else Deactivate(mb);
        }

        static void RunPendingStarts()
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled || IsPendingDestroy(mb)) continue;
                mb.m_Started = true;
                object r = SendMessageTo(mb, "Start");
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        static void ForEachActive(string message)
        {
            foreach (Component c in s_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled && !IsPendingDestroy(mb)) SendMessageTo(mb, message);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            if (s_Methods.TryGetValue((type, name + maxParams), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethodDefinition)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            s_Methods[(type, name + maxParams)] = found;
            return found;
        }

        /// <summary>Calls a message by name as Unity does; an exception is logged and the frame goes on.</summary>
        internal static object SendMessageTo(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            if (args != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            co.Advance();
            if (co.m_Done) s_Coroutines.Remove(co);
        }

        static bool IsDueInUpdate(Coroutine c)
        {
            object w = c.m_Wait;
            switch (w)
            {
                case WaitForFixedUpdate _: return false;
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds s: return Time.timeAsDouble + 1e-6 >= s.m_Until;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return c.m_YieldFrame < Time.frameCount;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (due(co)) co.Advance();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static bool InEndOfFrame => s_InEndOfFrame;

        // ---- timers: Invoke and delayed Destroy ----

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public Object destroy;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            s_Timers.Add(new Timer { owner = mb, method = method, due = Time.timeAsDouble + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            s_Timers.RemoveAll(t => t.owner == (object)mb && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            s_Timers.Any(t => t.owner == (object)mb && t.method == method);

        internal static void DestroyLater(Object obj, float time) =>
            s_Timers.Add(new Timer { destroy = obj, due = Time.timeAsDouble + time });

        static void RunTimers()
        {
            foreach (Timer t in s_Timers.ToArray())
            {
                if (Time.timeAsDouble + 1e-6 < t.due) continue;
                if (t.destroy != null) { s_Timers.Remove(t); QueueDestroy(t.destroy); continue; }
                if (Object.IsNull(t.owner)) { s_Timers.Remove(t); continue; }
                if (t.repeat > 0f) t.due += t.repeat; else s_Timers.Remove(t);
                // A method with one parameter is also found here and called with null. Unity's
                // Invoke only calls methods with no parameters.
                SendMessageTo(t.owner, t.method);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (s_PendingDestroy.Add(obj)) s_DestroyQueue.Add(obj);
        }

        /// <summary>Destroyed during this frame: it gets no more Start or Update, as in Unity.</summary>
        static bool IsPendingDestroy(Component c)
        {
            if (s_PendingDestroy.Count == 0) return false;
            if (s_PendingDestroy.Contains(c)) return true;
            for (Transform t = c.transform; t != null; t = t.m_Parent)
                if (s_PendingDestroy.Contains(t.gameObject)) return true;
            return false;
        }

        static void FlushDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                s_PendingDestroy.Remove(o);
                if (!Object.IsNull(o)) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    CollectAll(go, all);
                    foreach (GameObject g in all)
                        if (g.activeInHierarchy)
                            foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToArray()) Deactivate(mb);
                    foreach (GameObject g in all)
                        foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                    foreach (GameObject g in all) { g.m_Destroyed = true; s_GameObjects.Remove(g); }
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component; destroy its GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) Deactivate(m);
                    DestroyComponent(c);
                    c.gameObject.m_Components.Remove(c);
                    break;
                case ScriptableObject so:
                    SendMessageTo(so, "OnDisable");
                    SendMessageTo(so, "OnDestroy");
                    so.m_Destroyed = true;
                    s_Assets.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
                s_Timers.RemoveAll(t => t.owner == (object)mb);
                if (mb.m_Awoken) SendMessageTo(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
            s_Components.Remove(c);
        }

        static void CollectAll(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.m_Children.ToArray()) CollectAll(c.gameObject, into);
        }

        /// <summary>The scene change of SceneManager.LoadScene: every root not kept by DontDestroyOnLoad goes.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in s_GameObjects.Where(g => !g.m_Destroyed && g.transform.parent == null && !g.m_DontDestroyOnLoad).ToArray())
                DestroyNow(go);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        internal double m_Until;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            if (routine != null) m_Stack.Push(routine);
            else m_Done = true;
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Owner?.m_Coroutines.Remove(this);
        }

        internal void Advance()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { Stop(); return; }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is Coroutine)) { m_Stack.Push(nested); continue; }
                if (current is WaitForSeconds ws) ws.m_Until = Time.timeAsDouble + ws.m_Seconds;
                if (current is WaitForEndOfFrame && Engine.InEndOfFrame) m_YieldFrame = Time.frameCount;
                m_Wait = current;
                m_YieldFrame = Time.frameCount;
                return;
            }
        }
    }
}
