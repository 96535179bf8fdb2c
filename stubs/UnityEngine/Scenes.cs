// Stand-in for the Unity engine (UnityEngine.SceneManagement and AsyncOperation). Scenes are not
// written: LoadScene(name) empties the scene (DontDestroyOnLoad roots stay) and runs what the host
// registered for that name with Engine.RegisterScene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal int m_Frames;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "Main", buildIndex = 0 };
        static string s_Pending;
        static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();

        static SceneManager() { Engine.OnReset += () => { s_Active = new Scene { name = "Main" }; s_Pending = null; s_Async.Clear(); }; }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { s_Pending = sceneName; }
        /// <summary>
        /// Unity resolves a build index through the build settings; here 0 always means "Main" and
        /// any other index becomes the scene name written as its number, for example 3 loads the
        /// scene registered as "3".
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { s_Pending = sceneBuildIndex == 0 ? "Main" : sceneBuildIndex.ToString(); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_Scene = sceneName };
            s_Async.Add(op);
            return op;
        }

        internal static void ProcessPendingLoad()
        {
            foreach (AsyncOperation op in s_Async.ToArray())
            {
                op.m_Frames++;
                op.progress = Math.Max(op.progress, 0.9f);
                if (op.allowSceneActivation && op.m_Frames > 1)
                {
                    s_Async.Remove(op);
                    Load(op.m_Scene);
                    op.Complete();
                }
            }
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            Load(name);
        }

        static void Load(string name)
        {
            Action build = Engine.SceneBuilder(name);
            if (build == null)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.DestroySceneObjects();
            // Unity gives a loaded scene its real build index; here every loaded scene reports 0.
            s_Active = new Scene { name = name, buildIndex = 0 };
            Time.LevelLoaded();
            build();
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
    }
}
