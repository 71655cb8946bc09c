// Stand-in for UnityEngine.GameObject (an object in the scene holding components; find, activate, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        Transform ownTransform;
        bool activeSelfFlag = true;
        internal bool template;
        int layerIndex;
        public string tag = "Untagged";
        public int layer
        {
            get { return layerIndex; }
            set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else layerIndex = value; }
        }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }
        internal bool IsTemplate { get { return template; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            var before = Engine.Hierarchy(this).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
            activeSelfFlag = value;
            foreach (var p in before)
                if (p.Value != p.Key.activeInHierarchy)
                    foreach (var c in p.Key.components.ToArray())
                    {
                        if (template) continue;
                        if (value) Engine.AwakeAndEnable(c);
                        else if (c.awoken && c.IsEnabled) Engine.Call(c, "OnDisable");
                    }
        }

        internal void Attach(Component c)
        {
            c.ownerObject = this;
            components.Add(c);
        }
        internal void ReplaceTransform(Transform t)
        {
            var old = ownTransform;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            t.ownerObject = this;
            ownTransform = t;
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (!(ownTransform is RectTransform)) ReplaceTransform(new RectTransform());
                return ownTransform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null)
                {
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            Attach(c);
            if (activeInHierarchy && !template) Engine.AwakeAndEnable(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        // The object's own component is found even while the object is inactive (the tutorial tints hidden buttons).
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        /// <summary>
        /// Unity returns a component only from an active object, so with includeInactive false it
        /// gives null for an inactive object's own component. This stub returns that component.
        /// </summary>
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponent(type) ?? GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            // Every ancestor is searched whether it is active or not. Unity's GetComponentInParent
            // without an includeInactive argument returns only components on active objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            if (!Engine.Send(this, methodName, value, value != null))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var go in Engine.SceneObjects())
                {
                    if (go.name != parts[0] || (name.StartsWith("/") && go.transform.parent != null)) continue;
                    var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that no object uses just yields an empty array here, and FindGameObjectWithTag
        /// gives null. Unity throws a UnityException from both when the tag is not defined in its
        /// tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
