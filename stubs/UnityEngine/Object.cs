// Stand-in for UnityEngine.Object (named engine objects; destroyed ones compare equal to null; Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && destroyed; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // A shallow copy with its own identity, for the clone machinery.
        internal Object CloneShallow()
        {
            // The memberwise copy carries over every instance field, private and non-serialized
            // ones included. Strings, delegates and collections other than arrays and List<T> stay
            // shared with the original. Unity's Instantiate copies through serialization instead,
            // so fields it does not serialize are not carried over from the original.
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            copy.destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    // Instantiate: deep copy of a GameObject hierarchy with references inside it pointed at the copies.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var plain = original.CloneShallow();
                plain.name = original.name + "(Clone)";
                RepointFields(plain, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                return plain;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var originals = new List<GameObject>();
            Collect(go.transform, originals);
            var copies = new List<GameObject>();
            foreach (var o in originals)
            {
                var c = (GameObject)o.CloneShallow();
                c.template = false;
                map[o] = c;
                copies.Add(c);
                foreach (var comp in o.components)
                {
                    var cc = (Component)comp.CloneShallow();
                    cc.awoken = false;
                    cc.started = false;
                    map[comp] = cc;
                }
            }
            foreach (var c in copies)
            {
                RepointFields(c, map);
                foreach (var comp in c.components) RepointFields(comp, map);
            }
            var root = copies[0];
            root.name = go.name + "(Clone)";
            var t = root.transform;
            t.parentTransform = null;
            if (parent != null) t.SetParent(parent, false);
            else { t.localPosition = go.transform.position; t.localRotation = go.transform.rotation; }
            foreach (var c in copies) Engine.Register(c);
            foreach (var c in copies)
                foreach (var comp in c.components.ToArray())
                    Engine.Guard(comp, "OnCloned", comp.OnCloned);
            foreach (var c in copies)
                if (c.activeInHierarchy && !c.template)
                    foreach (var comp in c.components.ToArray()) Engine.AwakeAndEnable(comp);
            return map[original] as Object;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var child in t.children) Collect(child, list);
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            return v != null && map.TryGetValue(v, out var m) ? m : v;
        }

        static void RepointFields(object obj, Dictionary<object, object> map)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                if (v == null) continue;
                if (v is Object) { f.SetValue(obj, Map(v, map)); continue; }
                if (v is Array a)
                {
                    var copy = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                    f.SetValue(obj, copy);
                    continue;
                }
                var vt = v.GetType();
                if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(vt);
                    foreach (var e in (IList)v) list.Add(Map(e, map));
                    f.SetValue(obj, list);
                }
            }
        }
    }
}
