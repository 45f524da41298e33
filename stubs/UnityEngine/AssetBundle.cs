// Stand-in for the Unity engine: asset bundles and the way asset files become objects. A bundle is
// a folder of asset files (or a zip of one); an asset is found by its path, or by its file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets != null && allAssets.Length > 0 ? allAssets[0] : null; } }
        public Object[] allAssets { get; internal set; }
        /// <summary>
        /// Always true because the stub's loads finish before the request is built; in Unity a
        /// request can stay pending for frames until the background load completes.
        /// </summary>
        public override bool isDone { get { return true; } }
    }

    /// <summary>The build's manifest: each bundle's hash and dependencies, from a JSON asset
    /// {"bundles": {"name": {"hash": "32 hex digits", "dependencies": ["other"]}}}.</summary>
    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, KeyValuePair<Hash128, string[]>> bundles = new Dictionary<string, KeyValuePair<Hash128, string[]>>();

        internal static AssetBundleManifest Parse(string json)
        {
            var manifest = new AssetBundleManifest { name = "AssetBundleManifest" };
            foreach (var p in ((JObject)JObject.Parse(json)["bundles"]).Properties())
            {
                var deps = p.Value["dependencies"] == null ? new string[0] : p.Value["dependencies"].ToObject<string[]>();
                manifest.bundles[p.Name] = new KeyValuePair<Hash128, string[]>(Hash128.Parse((string)p.Value["hash"]), deps);
            }
            return manifest;
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return bundles.TryGetValue(assetBundleName, out var b) ? b.Key : new Hash128();
        }

        /// <summary>Direct and indirect dependencies.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Queue<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                var d = todo.Dequeue();
                if (all.Contains(d))
                    continue;
                all.Add(d);
                foreach (var next in GetDirectDependencies(d))
                    todo.Enqueue(next);
            }
            return all.ToArray();
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return bundles.TryGetValue(assetBundleName, out var b) ? b.Value : new string[0];
        }

    }

    public class AssetBundle : Object
    {
        readonly Func<string, byte[]> read;
        readonly string[] files;
        readonly Dictionary<string, Object[]> loaded = new Dictionary<string, Object[]>();

        AssetBundle(string name, string[] files, Func<string, byte[]> read)
        {
            this.name = name;
            this.files = files;
            this.read = read;
        }

        internal static AssetBundle FromFolder(string folder, string url)
        {
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/')).ToArray();
            return new AssetBundle(Path.GetFileName(folder.TrimEnd('/')), files, f => File.ReadAllBytes(Path.Combine(folder, f)));
        }

        internal static AssetBundle FromZip(byte[] zip, string url)
        {
            var contents = new Dictionary<string, byte[]>();
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                    foreach (var entry in archive.Entries)
                        if (!entry.FullName.EndsWith("/"))
                            using (var s = entry.Open())
                            using (var m = new MemoryStream())
                            {
                                s.CopyTo(m);
                                contents[entry.FullName.Replace('\\', '/')] = m.ToArray();
                            }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a bundle.");
                return null;
            }
            return new AssetBundle(Path.GetFileName(url.Split('?')[0]), contents.Keys.ToArray(), f => contents[f]);
        }

        internal static byte[] ZipFolder(string folder)
        {
            using (var m = new MemoryStream())
            {
                using (var archive = new ZipArchive(m, ZipArchiveMode.Create, true))
                    foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                        archive.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace('\\', '/'));
                return m.ToArray();
            }
        }

        /// <summary>The asset file a name stands for: its path, or its file name with or without extension.</summary>
        string Find(string assetName)
        {
            return files.FirstOrDefault(f => string.Equals(f, assetName, StringComparison.OrdinalIgnoreCase))
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), assetName, StringComparison.OrdinalIgnoreCase))
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), assetName, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string assetName) { return Find(assetName) != null; }

        Object[] LoadAll(string assetName, Type type)
        {
            var file = Find(assetName);
            if (file == null)
                return new Object[0];
            var key = file + "|" + type.FullName;
            if (!loaded.TryGetValue(key, out var objects))
                loaded[key] = objects = AssetFiles.Load(file, read(file), type, (path, t) => AssetFiles.Pick(path, t, LoadAll) ?? Resources.Load(path, t));
            return objects;
        }

        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
        public Object LoadAsset(string assetName, Type type)
        {
            var all = LoadAll(assetName, type);
            return all.Length > 0 ? all[0] : null;
        }
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type) { return new AssetBundleRequest { allAssets = LoadAll(assetName, type).Take(1).ToArray() }; }
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) { return LoadAssetAsync(assetName, typeof(T)); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string assetName) { return new AssetBundleRequest { allAssets = LoadAll(assetName, typeof(T)) }; }

        /// <summary>The first asset of the bundle.</summary>
        public Object mainAsset { get { return files.Length > 0 ? LoadAsset(files[0]) : null; } }

        /// <summary>Frees the bundle; with true, the objects loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            // After this call LoadAsset still reads the files and builds fresh objects, since
            // LoadAll checks no unloaded state; in Unity an unloaded bundle cannot load anything
            // more.
            if (unloadAllLoadedObjects)
                foreach (var objects in loaded.Values)
                    foreach (var o in objects)
                        DestroyImmediate(o);
            loaded.Clear();
            destroyed = true;
        }
    }

    /// <summary>Turns an asset file into objects of the requested type.</summary>
    internal static class AssetFiles
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };
        static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" };

        /// <summary>The asset a reference names: "path", or "path|name" for a sub-asset.</summary>
        public static Object Pick(string reference, Type type, Func<string, Type, Object[]> loadAll)
        {
            var parts = reference.Split('|');
            var all = loadAll(parts[0], type);
            return parts.Length > 1 ? all.FirstOrDefault(o => o.name == parts[1]) : all.FirstOrDefault();
        }

        public static Object[] Load(string path, byte[] data, Type type, Func<string, Type, Object> resolve)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path).ToLowerInvariant();
            string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

            if (typeof(AssetBundleManifest).IsAssignableFrom(type))
                return new Object[] { AssetBundleManifest.Parse(text) };
            if (imageExtensions.Contains(ext))
                return Image(name, text, type);
            // Every audio file becomes a silent clip with the default one-second length, whatever
            // it holds; Unity decodes the real audio and takes its length from it.
            if (audioExtensions.Contains(ext))
                return Named(new AudioClip(), name, type);
            if (type == typeof(TextAsset))
                return Named(new TextAsset(data), name, type);

            if (ext == ".prefab")
                return Named(Prefab(text), name, type);

            var scriptType = ScriptType(type, text);
            if (scriptType != null)
            {
                var so = ScriptableObject.CreateInstance(scriptType);
                var outer = JsonUtility.Resolve;
                JsonUtility.Resolve = resolve;
                try
                {
                    JsonUtility.FromJsonOverwrite(text, so);
                }
                finally
                {
                    JsonUtility.Resolve = outer;
                }
                so.name = name;
                return Named(so, name, type);
            }
            return Named(new TextAsset(data), name, type);
        }

        static Object[] Named(Object o, string name, Type type)
        {
            o.name = name;
            return type.IsInstanceOfType(o) ? new[] { o } : new Object[0];
        }

        /// <summary>A blank placeholder: the texture and its sprites, one per listed name (one line
        /// each), or one sprite named after the file when none is listed.</summary>
        static Object[] Image(string name, string text, Type type)
        {
            // Unity imports the file's real pixels and size; here every image, whatever its bytes,
            // gives the same 64 by 64 blank texture.
            var texture = new Texture2D(64, 64) { name = name };
            if (type.IsAssignableFrom(typeof(Texture2D)) && type != typeof(Object))
                return new Object[] { texture };
            var names = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            if (names.Count == 0)
                names.Add(name);
            var result = new List<Object>();
            if (type == typeof(Object))
                result.Add(texture);
            foreach (var n in names)
            {
                var sprite = Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                sprite.name = n;
                result.Add(sprite);
            }
            return result.ToArray();
        }

        /// <summary>The ScriptableObject type to make: the requested one, else the JSON's "m_Script" type name.</summary>
        static Type ScriptType(Type requested, string json)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(requested) && !requested.IsAbstract && !requested.ContainsGenericParameters)
                return requested;
            if (!json.TrimStart().StartsWith("{"))
                return null;
            string script;
            try
            {
                script = (string)JObject.Parse(json)["m_Script"];
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
            var t = script == null ? null : FindType(script);
            return t != null && requested.IsAssignableFrom(t) ? t : null;
        }

        static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        /// <summary>A prefab asset with no art: a GameObject holding the components its JSON names,
        /// {"components": ["AEAnimInfo", "UnityEngine.Animator"]}; it never runs, its clones do.</summary>
        static GameObject Prefab(string json)
        {
            // Unity builds a prefab from its serialized object tree with transforms and field
            // values; here only the named components are added, each in its default state.
            var go = new GameObject { asset = true };
            foreach (var component in JObject.Parse(json)["components"].ToObject<string[]>())
                go.AddComponent(FindType(component));
            return go;
        }
    }
}
