// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (script base: lifecycle, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject ownerObject;
        internal bool awoken, started;

        public GameObject gameObject { get { return ownerObject; } }
        public Transform transform { get { return ownerObject.transform; } }
        public override string name { get { return ownerObject != null ? ownerObject.name : base.name; } set { if (ownerObject != null) ownerObject.name = value; else base.name = value; } }
        internal virtual bool IsEnabled { get { return true; } }

        // Called on each copy after Instantiate has pointed its references at the copied hierarchy.
        protected internal virtual void OnCloned() { }

        public T GetComponent<T>() { return ownerObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return ownerObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return ownerObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ownerObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return ownerObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value) { ownerObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (ownerObject == null || !ownerObject.activeInHierarchy || !awoken) return;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal override bool IsEnabled { get { return enabledFlag; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        /// <summary>
        /// Unlike Unity, which logs an error and starts nothing when the object is inactive, this
        /// stub starts the routine and runs it to its first yield whatever the object's state.
        /// RunCoroutines then ends it on the first later frame that finds the object inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, stack = new Stack<IEnumerator>() };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack;
        internal Coroutine waitFor;
        internal float resumeAt = -1;
        internal int stepFrame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
