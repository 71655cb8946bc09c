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
        public string tag { get { return ownerObject.tag; } set { ownerObject.tag = value; } }
        internal virtual bool IsEnabled { get { return true; } }

        // Called on each copy after Instantiate has pointed its references at the copied hierarchy.
        protected internal virtual void OnCloned() { }

        public bool CompareTag(string tag) { return ownerObject.tag == tag; }
        public T GetComponent<T>() { return ownerObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return ownerObject.GetComponent(type); }
        public T[] GetComponents<T>() { return ownerObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return ownerObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return ownerObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return ownerObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return ownerObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return ownerObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ownerObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return ownerObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return ownerObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return ownerObject.GetComponentInParent(type); }
        public void SendMessage(string methodName) { ownerObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { ownerObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { ownerObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { ownerObject.SendMessage(methodName, value, options); }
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
        public bool isActiveAndEnabled { get { return enabledFlag && ownerObject.activeInHierarchy; } }
        internal override bool IsEnabled { get { return enabledFlag; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == (object)this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Any(i => i.target == (object)this); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.target == (object)this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, stack = new Stack<IEnumerator>() };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }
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
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
