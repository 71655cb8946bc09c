// Stand-in for UnityEngine.Animator, RuntimeAnimatorController, AnimationClip and AnimationEvent: clips play while the
// parameter they are tied to is set, and their events reach the animator's object as messages when their time passes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public Dictionary<string, float> Defaults = new Dictionary<string, float>();
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public bool isLooping;
        public string Parameter, SpeedParameter;
        public int ParameterValue;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).ToArray(); }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        Dictionary<string, float> values = new Dictionary<string, float>();
        Dictionary<AnimationClip, ClipState> states = new Dictionary<AnimationClip, ClipState>();

        class ClipState { public bool playing, finished; public float time; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                values = value != null ? new Dictionary<string, float>(value.Defaults) : new Dictionary<string, float>();
                states.Clear();
            }
        }

        /// <summary>
        /// A parameter that was never set reads as 0 and is created on its first Set call, where
        /// Unity warns that it does not exist.
        /// </summary>
        float Get(string name) { return values.TryGetValue(name, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return Get(name) != 0; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { return Get(name); }
        public void SetInteger(string name, int value) { values[name] = value; }

        protected internal override void OnCloned()
        {
            values = new Dictionary<string, float>(values);
            states = states.ToDictionary(p => p.Key, p => new ClipState { playing = p.Value.playing, finished = p.Value.finished, time = p.Value.time });
        }

        bool Wanted(AnimationClip clip)
        {
            if (clip.Parameter == null) return true;
            var v = Get(clip.Parameter);
            // A clip plays while its parameter is nonzero, or, when ParameterValue is set, while
            // the rounded value equals it. Soldier's dieing 1 or 2 works this way. Unity chooses
            // states through controller transitions instead.
            return clip.ParameterValue != 0 ? Mathf.RoundToInt(v) == clip.ParameterValue : v != 0;
        }

        internal static void AdvanceAll(float dt)
        {
            foreach (var a in Engine.LiveComponents().OfType<Animator>().ToList())
                if (a.enabled && !a.destroyed && a.gameObject.activeInHierarchy && a.controller != null) a.Advance(dt);
        }

        void Advance(float dt)
        {
            foreach (var clip in controller.animationClips)
            {
                if (clip == null) continue;
                if (!states.TryGetValue(clip, out var s)) states[clip] = s = new ClipState();
                bool wanted = Wanted(clip);
                if (!s.playing || (s.finished && !wanted))
                {
                    if (!wanted) { s.playing = false; s.finished = false; continue; }
                    s.playing = true; s.finished = false; s.time = 0;
                    Fire(clip, -1, 0);
                }
                else if (!wanted) { s.playing = false; continue; }
                if (s.finished || destroyed) continue;
                float rate = clip.SpeedParameter != null ? Get(clip.SpeedParameter) : 1;
                float from = s.time, to = s.time + dt * rate;
                if (clip.length <= 0) { s.finished = !clip.isLooping; continue; }
                // Looping clips wrap and fire their end and start events on each lap. A
                // non-looping clip holds at its end until its parameter clears.
                while (to >= clip.length && !destroyed)
                {
                    Fire(clip, from, clip.length);
                    if (!clip.isLooping) { s.finished = true; to = clip.length; break; }
                    to -= clip.length; from = 0;
                    Fire(clip, -1, 0);
                }
                if (!s.finished && !destroyed) Fire(clip, from, to);
                s.time = to;
            }
        }

        // Events with from < time <= to (from -1 for the instant a clip starts).
        void Fire(AnimationClip clip, float from, float to)
        {
            foreach (var e in clip.events.ToArray())
            {
                if (destroyed || !(e.time > from && e.time <= to)) continue;
                var ev = e;
                bool received = Engine.Send(gameObject, e.functionName, t =>
                    t == typeof(int) ? ev.intParameter : t == typeof(AnimationEvent) ? ev : null);
                if (!received)
                    Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver!");
            }
        }
    }
}
