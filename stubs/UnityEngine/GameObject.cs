// Stand-in for the Unity engine: game objects, components, behaviours and scriptable objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        /// <summary>A prefab asset: outside the scene, so it never runs; its clones do.</summary>
        internal bool asset;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        internal GameObject(string name, bool unused)
        {
            this.name = name;
            transformValue = new RectTransform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            PlayerLoop.Register(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) { return tag == t; }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue || asset)
                    return false;
                var parent = transformValue.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy)
                PlayerLoop.Activate(transformValue, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            components.Add(c);
            PlayerLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(false, true, false)); }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    list.Add(c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = Collect<T>(true, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                    return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transformValue; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>The object itself is always searched; its children only while active, unless includeInactive.</summary>
        List<T> Collect<T>(bool children, bool includeInactive, bool firstOnly)
        {
            var list = new List<T>();
            Collect(this, children, includeInactive, firstOnly, list, true);
            return list;
        }

        static void Collect<T>(GameObject go, bool children, bool includeInactive, bool firstOnly, List<T> list, bool self)
        {
            if (!self && !includeInactive && !go.activeSelf)
                return;
            foreach (var c in go.components)
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                    if (firstOnly)
                        return;
                }
            if (children)
                foreach (var child in go.transformValue.children.ToArray())
                {
                    Collect(child.gameObject, true, includeInactive, firstOnly, list, false);
                    if (firstOnly && list.Count > 0)
                        return;
                }
        }

        /// <summary>An active object by name, or by path from a root ("a/b/c").</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in PlayerLoop.Roots())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (name.Contains("/"))
                {
                    var slash = name.IndexOf('/');
                    if (go.name == name.Substring(0, slash))
                    {
                        var t = go.transform.Find(name.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                            return t.gameObject;
                    }
                    continue;
                }
                var found = FindByName(go.transform, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject FindByName(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy)
                return null;
            if (t.name == name)
                return t.gameObject;
            foreach (var child in t.children)
            {
                var found = FindByName(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b)
                    received |= PlayerLoop.Send(b, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var b in GetComponentsInChildren<MonoBehaviour>())
                PlayerLoop.Send(b, methodName, value);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            bool wasActive = activeInHierarchy;
            foreach (var child in transformValue.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
                PlayerLoop.Removed(c, wasActive);
            transformValue.SetParent(null, false, false);
            foreach (var c in components)
                c.destroyed = true;
            destroyed = true;
            PlayerLoop.Unregister(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public virtual Transform transform { get { return gameObjectValue == null ? null : gameObjectValue.transform; } }
        public override string name
        {
            get { return gameObjectValue == null ? base.name : gameObjectValue.name; }
            set { if (gameObjectValue == null) base.name = value; else gameObjectValue.name = value; }
        }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
        public bool CompareTag(string t) { return gameObjectValue.CompareTag(t); }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { gameObjectValue.GetComponents(results); }
        public Component[] GetComponents(Type type) { return gameObjectValue.GetComponents(type); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectValue.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectValue.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectValue.BroadcastMessage(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (this is Transform)
            {
                gameObjectValue.DestroyNow();
                return;
            }
            PlayerLoop.Removed(this, gameObjectValue.activeInHierarchy);
            gameObjectValue.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue)
                    return;
                enabledValue = value;
                if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour b)
                    PlayerLoop.Send(b, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();


        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)PlayerLoop.Invoke(this, methodName, value));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Runs(routine))
                    c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time) { PlayerLoop.ScheduleInvoke(this, methodName, time, -1f); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            PlayerLoop.Send(so, "Awake", null);
            PlayerLoop.Send(so, "OnEnable", null);
            return so;
        }
    }

    public class StateMachineBehaviour : ScriptableObject { }
}
