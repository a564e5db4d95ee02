// Stand-in for UnityEngine.Object (Unity 5 engine, absent here): names, destroyed-equals-null, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>
        /// The name stays readable after destruction here, where Unity throws on a destroyed
        /// object.
        /// </summary>
        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, Quaternion.identity); }

        /// <summary>
        /// A null original fails here with a NullReferenceException, where Unity throws an
        /// ArgumentException.
        /// </summary>
        static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            if (original is GameObject go) return Clone(go, null, position, rotation);
            if (original is Component c) return Clone(c.gameObject, c, position, rotation);
            // Any other kind of object is copied shallowly with MemberwiseClone, so its reference
            // fields are shared with the original, where Unity copies by serialization.
            var copy = (Object)original.MemberwiseClone();
            copy.m_Destroyed = false;
            copy.m_Name = original.name + "(Clone)";
            return copy;
        }

        // As in Unity, the copy is placed before it wakes up.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, (Vector3?)position, rotation); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        static Object Clone(GameObject original, Component wanted, Vector3? position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            copy.RunActivation();
            return wanted != null ? map[wanted] : copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.AttachTo(parent);
            foreach (Component c in src.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = go.AttachComponent(c.GetType());
            foreach (Transform child in src.transform.m_Children)
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Type[] s_CoreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        /// <summary>
        /// Every instance field declared below the core classes is copied, including private and
        /// non-serialized ones, where Unity copies only serialized fields. References to objects
        /// inside the copied tree are pointed at their copies.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
            for (Type t = src.GetType(); t != null && Array.IndexOf(s_CoreTypes, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value != null && value.GetType().IsClass && value.GetType().IsSerializable && !(value is string) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
