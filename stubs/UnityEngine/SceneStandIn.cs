// Stand-in for the engine's scene and prefab loading. Scenes and prefabs are not written: a
// component is created "as the editor set it up", each null serialized field of a Component or
// GameObject type getting a new child object (named after the field) that holds such a component,
// filled the same way in turn (a type appears once per path); arrays, lists and [Serializable]
// class fields left null get empty ones, as the editor keeps them; a button gets its text label. A field
// whose name says it holds a prefab gets a prefab asset instead of a child.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneStandIn
    {
        /// <summary>
        /// A scene object holding T, filled as the editor set it up; setUp sets the rest of what the
        /// editor would have set before the object wakes.
        /// </summary>
        public static T Create<T>(string name, Transform parent = null, Action<T> setUp = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            var c = typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
            Fill(c, new List<Type> { typeof(T) });
            if (setUp != null)
                setUp(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>A prefab asset holding T: it never runs, and its clones are active scene objects.</summary>
        public static T Prefab<T>(string name) where T : Component { return (T)Prefab(typeof(T), name); }

        public static Component Prefab(Type type, string name) { return Prefab(type, name, new List<Type>()); }

        static Component Prefab(Type type, string name, List<Type> path)
        {
            var go = new GameObject(name);
            go.asset = true;
            var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            path.Add(type);
            Fill(c, path);
            path.RemoveAt(path.Count - 1);
            return c;
        }

        static void Fill(Component owner, List<Type> path)
        {
            JsonUtility.FillNulls(owner, 0);
            foreach (var field in SerializedCopy.SerializedFields(owner.GetType()))
            {
                var type = field.FieldType;
                bool isObject = type == typeof(GameObject);
                if (!isObject && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || path.Contains(type)))
                    continue;
                if (field.GetValue(owner) as Object != null)
                    continue;
                Component made;
                if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
                    made = Prefab(isObject ? typeof(Transform) : type, field.Name, path);
                else
                {
                    var go = new GameObject(field.Name);
                    go.transform.SetParent(owner.transform, false);
                    made = isObject || type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
                    if (made is UI.Button)
                        new GameObject("Text", typeof(UI.Text)).transform.SetParent(go.transform, false);
                    path.Add(type);
                    Fill(made, path);
                    path.RemoveAt(path.Count - 1);
                }
                field.SetValue(owner, isObject ? (object)made.gameObject : made);
            }
        }
    }
}
