// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene: the host registers what each scene name builds.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName ?? ""; } }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        static string pending;

        public static void Register(string name, Action build) { builders[name] = build; }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name) { pending = name; }

        // Host: the same as LoadScene, at once.
        public static void LoadNow(string name)
        {
            pending = null;
            // An unregistered name throws here. A deferred request through LoadPending instead
            // logs an error and is dropped, as Unity's LoadScene does for a scene missing from the
            // build settings.
            if (!builders.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            Engine.DestroyScene();
            active = new Scene { sceneName = name };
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
