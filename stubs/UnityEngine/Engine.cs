// Stand-in for the Unity player loop and UnityEngine.Time: the host drives frames; objects, callbacks, invokes, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static int FrameRate = 60;

        static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;

        internal class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects = new List<GameObject>();
            pendingDestroys.Clear(); invokes.Clear(); coroutines.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManagement.SceneManager.Reset();
        }

        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in Hierarchy(go)) g.template = true;
            return go;
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * FrameRate - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            try
            {
                Time.Advance();
                var behaviours = LiveComponents().ToList();
                foreach (var c in behaviours)
                    if (!c.started && Runs(c)) { c.started = true; Call(c, "Start"); }

                fixedAccumulator += Time.deltaTime;
                var frameDelta = Time.deltaTime;
                // At most ten fixed steps run per frame, and any leftover of more than one step is
                // then dropped. Unity instead limits catch-up through Time.maximumDeltaTime.
                for (int steps = 0; fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 10; steps++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    foreach (var c in behaviours) if (c.started && Runs(c)) Call(c, "FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0;
                Time.deltaTime = frameDelta;

                foreach (var c in behaviours) if (c.started && Runs(c)) Call(c, "Update");
                RunInvokes();
                RunCoroutines();
                foreach (var c in behaviours) if (c.started && Runs(c)) Call(c, "LateUpdate");
                Animator.AdvanceAll(Time.deltaTime);
                RunDestroys();
            }
            finally
            {
                Input.EndFrame();
            }
            SceneManagement.SceneManager.LoadPending();
        }

        static bool Runs(Component c) { return !c.destroyed && c.IsEnabled && c.ownerObject.activeInHierarchy; }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>(objects.Count);
            foreach (var g in objects) if (!g.destroyed && !g.template) list.Add(g);
            return list;
        }
        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var go in SceneObjects())
                foreach (var c in go.components.ToList()) if (!c.destroyed) yield return c;
        }
        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject)) yield return g;
        }

        // Callbacks: found by name at any visibility; an exception is logged and the frame goes on.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 0)) m = mi;
            return methodCache[key] = m;
        }
        internal static void Call(Component c, string method)
        {
            var m = FindMethod(c.GetType(), method);
            if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
        }
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e is TargetInvocationException t ? t.InnerException : e, c, m.Name); }
        }
        internal static void Guard(Component c, string method, Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e, c, method); }
        }
        static void LogException(Exception e, Component c, string method)
        {
            // Only the first four stack-trace lines are kept, and the text goes out through
            // Debug.LogError. Unity logs the whole exception through Debug.LogException.
            var trace = (e.StackTrace ?? "").Split('\n').Take(4).Select(l => l.TrimEnd());
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + c.GetType().Name + "." + method + " on " + c.name + ")\n" + string.Join("\n", trace));
        }

        // SendMessage: each component with a method of that name; arg picks its argument from the parameter type.
        internal static bool Send(GameObject go, string method, object value, bool hasValue)
        {
            return Send(go, method, hasValue ? (Func<Type, object>)(t => value) : null);
        }
        internal static bool Send(GameObject go, string method, Func<Type, object> arg)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = FindMethod(c.GetType(), method);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var v = arg != null ? arg(ps[0].ParameterType) : null;
                    if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { v };
                }
                Invoke(c, m, args);
            }
            return received;
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.IsEnabled && c.ownerObject.activeInHierarchy) Call(c, "OnEnable");
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.due > Time.time) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.target.gameObject.IsTemplate) continue;
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                var m = FindMethod(i.target.GetType(), i.method);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, null);
            }
        }

        internal static void Step(Coroutine co)
        {
            co.stepFrame = Time.frameCount;
            co.resumeAt = -1; co.waitFor = null;
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e, co.owner, "coroutine"); co.done = true; break; }
                if (!moved) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is Coroutine other) co.waitFor = other;
                return;
            }
            coroutines.Remove(co);
        }
        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.stepFrame == Time.frameCount || co.owner.gameObject.IsTemplate) continue;
                if (co.resumeAt >= 0 && Time.time < co.resumeAt) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Step(co);
            }
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go).ToList();
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && c.IsEnabled && g.activeInHierarchy) Call(c, "OnDisable");
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken) Call(c, "OnDestroy");
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c.awoken && c.IsEnabled && c.ownerObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.ownerObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void DestroyScene()
        {
            foreach (var go in SceneObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            invokes.RemoveAll(i => i.target.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            pendingDestroys.RemoveAll(p => p.Key == null);
        }
    }

    public static class Time
    {
        static double now, sinceLoad;
        static float scale = 1;

        public static float time { get { return (float)now; } }
        public static float timeSinceLevelLoad { get { return (float)sinceLoad; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
        /// <summary>
        /// Here a fixed step is one frame at FrameRate and has no setter, so at a time scale of 1
        /// each frame runs exactly one FixedUpdate (about 0.0167 s at 60). Unity's fixedDeltaTime
        /// defaults to 0.02 s and can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 1f / Engine.FrameRate; } }

        internal static void Reset()
        {
            now = sinceLoad = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0; scale = 1;
        }
        internal static void LevelLoaded() { sinceLoad = 0; }
        internal static void Advance()
        {
            frameCount++;
            // Every frame advances exactly 1/FrameRate seconds of unscaled time, however long it
            // really took. Unity measures the real time between frames.
            unscaledDeltaTime = 1f / Engine.FrameRate;
            deltaTime = unscaledDeltaTime * scale;
            now += (double)scale / Engine.FrameRate;
            sinceLoad += (double)scale / Engine.FrameRate;
        }
    }
}
