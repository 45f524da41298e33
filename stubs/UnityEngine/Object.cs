// Stand-in for the Unity engine (assembly UnityEngine): base object, destruction and cloning.
// Only what the project calls, with Unity's documented behaviour where the code relies on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int nextId;
        static readonly List<WeakReference<Object>> all = new List<WeakReference<Object>>();

        readonly int instanceId;
        string objectName = "";
        internal bool destroyed;

        public Object()
        {
            instanceId = System.Threading.Interlocked.Increment(ref nextId);
            lock (all)
                all.Add(new WeakReference<Object>(this));
        }

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        /// <summary>Every live object of type T, active or not (assets too).</summary>
        internal static List<T> AllOfType<T>() where T : class
        {
            var found = new List<T>();
            lock (all)
            {
                all.RemoveAll(w => !w.TryGetTarget(out var o) || o.destroyed);
                foreach (var w in all)
                    if (w.TryGetTarget(out var o) && o is T t)
                        found.Add(t);
            }
            return found;
        }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys any object, asset or not; Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>There are no scenes to unload here, so every object already stays.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- search ----
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in FindObjectsOfType(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }
        /// <summary>Active scene objects and their components; other objects (assets) when loaded.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var o in AllOfType<Object>())
            {
                if (!type.IsInstanceOfType(o))
                    continue;
                if (o is GameObject go && !go.activeInHierarchy)
                    continue;
                if (o is Component c && (c.gameObject == null || !c.gameObject.activeInHierarchy))
                    continue;
                list.Add(o);
            }
            return list.ToArray();
        }

        // ---- cloning ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = Instantiate(original, parent, false);
            var t = clone is GameObject g ? g.transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Clones a game object's hierarchy with its components (or a component's whole object, or
        /// an asset). References inside the hierarchy point at the clones; the root is named "(Clone)".
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedCopy.CopySerialized(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var sourceGo = original is GameObject og ? og : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var cloneGo = CloneHierarchy(sourceGo, map, true);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform))
                    SerializedCopy.CopySerialized(c, (Object)pair.Value, map);
            cloneGo.transform.SetParent(parent, worldPositionStays, false);
            if (parent == null)
            {
                cloneGo.transform.localPosition = sourceGo.transform.localPosition;
                cloneGo.transform.localRotation = sourceGo.transform.localRotation;
                cloneGo.transform.localScale = sourceGo.transform.localScale;
            }
            PlayerLoop.Activate(cloneGo.transform, true);
            return map[original] as Object;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map, bool root)
        {
            var clone = new GameObject(source.name, false);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelfValue = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            source.transform.CopyTransformTo(clone.transform);
            foreach (var c in source.components)
            {
                if (c is Transform)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectValue = clone;
                clone.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CloneHierarchy(child.gameObject, map, false);
                childClone.transform.SetParent(clone.transform, false, false);
            }
            return clone;
        }
    }

    /// <summary>Copies serialized fields the way the engine's serializer does.</summary>
    internal static class SerializedCopy
    {
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                return false;
            if (f.IsPublic)
                return true;
            return f.IsDefined(typeof(SerializeField), true);
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        yield return f;
        }

        public static void CopySerialized(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
            // The engine's own components keep their state in fields of their own.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
                if (t.Assembly == typeof(Object).Assembly)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy; Unity's serializer instead gives a null field
            // of a [Serializable] class a new default instance.
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate)
                return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(Copy(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopySerialized(value, copy, map);
                return copy;
            }
            // Any other reference, such as a Dictionary or a class without [Serializable], ends up
            // shared by the original and the copy here. Unity does not serialize such fields, so
            // its clone keeps the value the new object was constructed with.
            return value;
        }
    }
}
