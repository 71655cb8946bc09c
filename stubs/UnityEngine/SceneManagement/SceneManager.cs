// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene: the host registers what each scene name builds.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName ?? ""; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return sceneName != null; } }
        public bool IsValid() { return sceneName != null; }
        public override string ToString() { return name; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> order = new List<string>();
        static Scene active;
        static string pending;

        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return order.Count; } }

        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name) { pending = name; }
        public static void LoadScene(string name, LoadSceneMode mode) { pending = name; }
        public static void LoadScene(int buildIndex) { pending = order[buildIndex]; }

        // Host: the same as LoadScene, at once.
        public static void LoadNow(string name)
        {
            pending = null;
            if (!builders.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            Engine.DestroyScene();
            active = new Scene { sceneName = name, index = order.IndexOf(name) };
            Time.LevelLoaded();
            build();
        }
        internal static void LoadPending()
        {
            if (pending == null) return;
            if (!builders.ContainsKey(pending)) { Debug.LogError("Scene '" + pending + "' couldn't be loaded because it has not been added to the build settings."); pending = null; return; }
            LoadNow(pending);
        }
        internal static void Reset() { pending = null; active = new Scene { sceneName = "" }; }
    }
}
