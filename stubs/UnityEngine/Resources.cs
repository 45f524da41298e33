// Stand-in for the Unity engine: Resources reads asset files from the folders the host lists
// (the app's Resources folders): JSON for ScriptableObjects, raw text or bytes for TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The Resources folders, searched in order.</summary>
        public static readonly List<string> Folders = new List<string>();

        static readonly Dictionary<string, Object[]> loaded = new Dictionary<string, Object[]>();

        /// <summary>The file for a path without extension, in the first folder that has it.</summary>
        static string Find(string path)
        {
            foreach (var folder in Folders)
            {
                var dir = Path.GetDirectoryName(Path.Combine(folder, path));
                var name = Path.GetFileName(path);
                if (!Directory.Exists(dir))
                    continue;
                var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
                if (file != null)
                    return file;
            }
            return null;
        }

        static Object[] LoadFile(string file, Type type)
        {
            var key = file + "|" + type.FullName;
            if (!loaded.TryGetValue(key, out var objects) || objects.Any(o => !o))
                loaded[key] = objects = AssetFiles.Load(file, File.ReadAllBytes(file), type, (path, t) => AssetFiles.Pick(path, t, LoadAllAt));
            return objects;
        }

        static Object[] LoadAllAt(string path, Type type)
        {
            var file = Find(path);
            return file == null ? new Object[0] : LoadFile(file, type);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            var file = Find(path);
            if (file == null)
                return null;
            var objects = LoadFile(file, type);
            return objects.Length > 0 ? objects[0] : null;
        }

        /// <summary>Every asset in the folder at path, or every sub-asset of the file at path.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            foreach (var folder in Folders)
            {
                var dir = Path.Combine(folder, path);
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir))
                        result.AddRange(LoadFile(file, typeof(T)).OfType<T>());
            }
            if (result.Count == 0)
            {
                var file = Find(path);
                if (file != null)
                    result.AddRange(LoadFile(file, typeof(T)).OfType<T>());
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.AllOfType<T>().ToArray(); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.AllOfType<Object>().Where(type.IsInstanceOfType).ToArray(); }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The cache is cleared before this returns, so the operation it returns is already
            // done. In Unity the unload runs over later frames.
            loaded.Clear();
            GC.Collect();
            return new AsyncOperation { isDone = true };
        }
    }
}
