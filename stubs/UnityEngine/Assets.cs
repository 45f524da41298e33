// Stand-in for the Unity engine: assets (textures, sprites, text, audio clips, materials, meshes)
// and the components that hold them. Nothing is drawn or heard: each holds what is set on it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    /// <summary>A blank placeholder texture of the given size (no pixels are kept).</summary>
    public class Texture2D : Texture
    {
        static Texture2D white;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The mipmap flag is ignored and no mip chain or pixel memory exists, unlike a Unity
        /// Texture2D.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" }); } }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public float pixelsPerUnit { get; private set; } = 100;
        /// <summary>
        /// Centred on the origin whatever the pivot; Unity offsets the centre by the pivot, so a
        /// 64-pixel sprite at 100 pixels per unit with a bottom-left pivot has its centre at (0.32,
        /// 0.32) there, while here it stays at zero and only the 0.64 size matches.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public bool packed { get { return false; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot is given as a fraction of the rect; the sprite keeps it in pixels.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    /// <summary>A silent clip of a given length.</summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int frequency { get; internal set; } = 44100;
        public AudioDataLoadState loadState { get; private set; }
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, frequency = frequency };
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// Any name gives a shader, made and cached on first request; Unity returns null for a name
        /// it does not know.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var s))
                    shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        int queue = -1;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            queue = source.queue;
            foreach (var p in source.properties)
                properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; } set { queue = value; } }
        /// <summary>
        /// Write-only here, while Unity's color and mainTexture can also be read.
        /// </summary>
        public Color color { set { SetColor("_Color", value); } }
        public Texture mainTexture { set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public void Clear() { values.Clear(); }
    }

    /// <summary>A mesh that keeps its vertex data.</summary>
    public sealed class Mesh : Object
    {
        readonly List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; set; }
        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                    subMeshes.Add(new int[0]);
                if (subMeshes.Count > value)
                    subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subMeshes) all.AddRange(s); return all.ToArray(); }
            set { subMeshes.Clear(); subMeshes.Add(value); }
        }
        public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = triangles; }
        public void SetTriangles(List<int> triangles, int submesh) { subMeshes[submesh] = triangles.ToArray(); }
        public void MarkDynamic() { }
        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            colors32 = new Color32[0];
            subMeshCount = 1;
            subMeshes[0] = new int[0];
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }
        /// <summary>
        /// This and materials return the shared objects themselves, whereas Unity's getters hand
        /// back per-renderer copies, so changes made through them here reach every renderer sharing
        /// that material.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Bounds bounds { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        MaterialPropertyBlock block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, creating an empty one when none is set, whereas Unity
        /// gives this filter its own copy of the shared mesh on first access, so edits here reach
        /// every filter sharing it.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; } = true;

        /// <summary>An orthographic camera looking down +z at its position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Camera rotation and the orthographic flag are ignored: with size 5 on the default
            // 720 by 1280 screen one unit is 1280 / 10 = 128 pixels, so a point 1 unit right of
            // the camera lands at x = 360 + 128 = 488.
            float unit = Screen.height / (2f * orthographicSize);
            var local = p - transform.position;
            return new Vector3(Screen.width / 2f + local.x * unit, Screen.height / 2f + local.y * unit, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10;
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }
    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Plays nothing; records what it was told to play and when.</summary>
    public class AudioSource : Behaviour
    {
        public struct PlayRecord
        {
            public AudioClip clip;
            public double dspTime;
            public float volume, pitch;
        }

        /// <summary>Every Play call, in order, with the clip and settings it had.</summary>
        public readonly List<PlayRecord> Played = new List<PlayRecord>();
        double scheduledEnd = double.MaxValue;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int timeSamples { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public bool ignoreListenerVolume { get; set; }
        public float dopplerLevel { get; set; } = 1;
        public float time { get; set; }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0)
                    return false;
                double now = AudioSettings.dspTime;
                if (now >= scheduledEnd)
                    return false;
                return loop || clip == null || now < startedAt + clip.length / Math.Max(0.01, Math.Abs(pitch));
            }
        }

        public AudioSource() { startedAt = -1; }

        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayScheduled(double dspTime)
        {
            startedAt = dspTime;
            scheduledEnd = double.MaxValue;
            Played.Add(new PlayRecord { clip = clip, dspTime = dspTime, volume = volume, pitch = pitch });
        }
        public void SetScheduledEndTime(double dspTime) { if (isPlaying) scheduledEnd = dspTime; }
        public void Stop() { startedAt = -1; }
    }

    public static class AudioSettings
    {
        /// <summary>The audio clock follows the game clock.</summary>
        public static double dspTime { get { return Time.unscaledTime; } }
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; }
        public Material material { get; } = new Material(Shader.Find("GUI/Text Shader"));
    }

    public static class GUI
    {
        /// <summary>True in the frame the left mouse button is released over the button (GUI y counts from the top).</summary>
        public static bool Button(Rect position, string text)
        {
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum LightProbeUsage { Off, BlendProbes }
    public enum ShadowCastingMode { Off, On }
    public enum ReflectionProbeUsage { Off, BlendProbes }
}
