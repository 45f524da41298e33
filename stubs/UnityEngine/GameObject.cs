// Stand-in for the Unity engine: game objects, components, behaviours and scriptable objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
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
            // Every object gets a RectTransform in this stub, even outside any UI. Unity gives a
            // plain Transform unless a RectTransform is asked for.
            transformValue = new RectTransform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            PlayerLoop.Register(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// This stub accepts any string. Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub does no range check. Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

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
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = Collect<T>(true, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }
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

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectValue.GetComponentsInParent<T>(includeInactive); }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            // Here, destroying a Transform takes the whole game object with it. Unity refuses to
            // destroy a Transform on its own and logs an error instead.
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
        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                c.Stop();
        }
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
