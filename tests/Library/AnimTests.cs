// JOBS 33 and 35 (SyncMidiAnim): AnimRenderer2D plays AnimData2D; SyncMidiAnim follows a MIDI track.
using System.IO;
using System.Linq;
using System.Text;
using UnityCommon.Anim2D;
using UnityCommon.Midi;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests that drive AnimRenderer2D with a hand-built AnimData2D and that drive SyncMidiAnim
    /// from a MIDI track. MovingSprite builds a one-node animation whose 13 curves use the layout
    /// noted in it, and Particle adds particle nodes. Chunk and Name assemble a two-track MIDI file
    /// byte by byte. Each test steps time with PlayerLoop.Frame or Engine.RunUntil and reads the
    /// renderer's time, mesh, controller or current data. The renderer, the MIDI manager and
    /// Resources.Folders are shared engine state, so each test destroys or unloads what it made.
    /// </summary>
    public class AnimTests
    {
        /// <summary>One 64x32 sprite node (pivot at its corner) moving from (0,0) to (100,50) and
        /// fading from opacity 100 to 0 over one second, both linear.</summary>
        static AnimData2D MovingSprite()
        {
            // The sprite is a 64x32 rect cut from a 128x128 texture, so its u coordinates run from
            // 0 to 0.5. The second 128x128 texture is the alpha image that one test removes.
            var data = ScriptableObject.CreateInstance<AnimData2D>();
            data.EndTime = 1;
            data.Images.Add(new AnimData2D.SpriteWithAlpha { sprite = Sprite.Create(new Texture2D(128, 128), new Rect(0, 0, 64, 32), Vector2.zero), alpha = new Texture2D(128, 128) });
            // x, y, z, scale x, scale y, rotation, r, g, b, opacity, image, h flip, v flip
            float[] start = { 0, 0, 0, 1, 1, 0, 1, 1, 1, 100, 0, 0, 0 };
            // Index i of end pairs with index i of start, so both arrays must keep the same length
            // and order.
            float[] end = { 100, 50, 0, 1, 1, 0, 1, 1, 1, 0, 0, 0, 0 };
            // Each of the 13 channels becomes a two-key linear curve from start[i] at time 0 to
            // end[i] at time 1. For example, x runs from 0 to 100, so it reads 50 at 0.5 s.
            var curves = start.Select((s, i) => new AnimData2DBezierFrameArray { Values = new[] {
                new AnimData2DBezierKeyFrame { time = 0, value = s, keytype = AnimData2DBezierKeyFrame.KeyType.Linear },
                new AnimData2DBezierKeyFrame { time = 1, value = end[i], keytype = AnimData2DBezierKeyFrame.KeyType.Linear } } });
            // The image curve holds 0, and ImageIndexLocal2Global maps that local index 0 to
            // Images[0]. The lazy curves query is enumerated only here.
            data.Nodes = new[] { new AnimData2DNode { NodeType = AnimData2DNode.Type.Sprite, Name = "body", BezierFramesTypes = curves.ToArray(), ImageIndexLocal2Global = new[] { 0 } } };
            // An empty array rather than null; RendererPlaysNodeAlongItsCurves replaces it with
            // two nodes.
            data.ParticleNodes = new AnimData2DNode[0];
            return data;
        }

        /// <summary>
        /// Eleven single-key curves with the key time left at its default, so each channel stays
        /// constant. The first ten follow the sprite layout, and the eleventh carries the emission
        /// value.
        /// </summary>
        static AnimData2DNode Particle(GameObject prefab, float emit)
        {
            return new AnimData2DNode { NodeType = AnimData2DNode.Type.ParticleSystem, ParticleSystemPrefab = prefab, BezierFramesTypes = new[] { 0, 0, 0, 1, 1, 0, 1, 1, 1, 100, emit }
                .Select(v => new AnimData2DBezierFrameArray { Values = new[] { new AnimData2DBezierKeyFrame { value = v } } }).ToArray() };
        }

        [Fact]
        public void RendererPlaysNodeAlongItsCurves()
        {
            var renderer = new GameObject("anim").AddComponent<AnimRenderer2D>();
            var data = MovingSprite();
            // Mirrored until 0.25 s; of two particle nodes only the second has a prefab, and only it emits.
            data.Nodes[0].BezierFramesTypes[11].Values = new[] { new AnimData2DBezierKeyFrame { value = 1 }, new AnimData2DBezierKeyFrame { time = 0.25f } };
            var prefab = new GameObject("sparks");
            prefab.AddComponent<ParticleSystem>();
            // The null-prefab node comes first, so the single ParticleSystem found below can only
            // come from the second node's prefab.
            data.ParticleNodes = new[] { Particle(null, 0), Particle(prefab, 0.5f) };
            renderer.SetAnimData(data);
            var mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
            // includeInactive is true, so the system is found even if its object is inactive, and
            // the next line then checks that it is playing.
            var sparks = renderer.GetComponentInChildren<ParticleSystem>(true);
            // The emit value 0.5 set on the node is expected to read back as an emission rate of
            // 5.
            Assert.Equal((true, 5f), (sparks.isPlaying, sparks.emissionRate));

            // Frames accumulate across passes. The first pass checks time 0, and the second checks
            // after 15 frames in total.
            foreach (int frames in new[] { 0, 15 })
            {
                for (int i = 0; i < frames; i++)
                    PlayerLoop.Frame();
                float t = renderer.CurrentTime;
                // Precision 4 compares to four decimal places, so float rounding in the frame step
                // does not fail the check.
                Assert.Equal(frames * PlayerLoop.FrameStep, t, 4);

                // Key-frame units are 0.02 mesh units; the quad is half the sprite's pixel size.
                Vector3 at = renderer.GetNodeLocalPosition(0, 0);
                // At t = 0.5 the x key is 50, which is 50 * 0.02 = 1.0 mesh units.
                Assert.Equal(100 * t * 0.02f, at.x, 4);
                Assert.Equal(50 * t * 0.02f, at.y, 4);
                // Opacity 0..100 maps to alpha 0..255 through 2.55, and the byte cast truncates.
                // At t = 0.5 this gives 50 * 2.55 = 127.5, which becomes 127.
                Assert.All(mesh.colors32, c => Assert.Equal((byte)(100 * (1 - t) * 2.55f), c.a));
                // While mirrored, vertex 0 takes the rect's far u edge, 64/128 = 0.5. Once the
                // flip ends it takes 0.
                Assert.Equal(t < 0.25f ? 0.5f : 0, mesh.uv[0].x);
                // Half of 64x32 is 32x16, so the corners lie at ±16 and ±8 around the node
                // position even though the pivot is the corner. The order is bottom-left,
                // bottom-right, top-left, top-right, matching vertices 0 to 3.
                var corners = new[] { new Vector2(-16, -8), new Vector2(16, -8), new Vector2(-16, 8), new Vector2(16, 8) };
                for (int v = 0; v < 4; v++)
                {
                    // For example, at t = 0 vertex 0 is at (0 - 16) * 0.02 = -0.32.
                    Assert.Equal((100 * t + corners[v].x) * 0.02f, mesh.vertices[v].x, 4);
                    Assert.Equal((50 * t + corners[v].y) * 0.02f, mesh.vertices[v].y, 4);
                }
            }
            Object.Destroy(renderer.gameObject);
            Object.Destroy(prefab);
        }

        [Fact]
        public void OutsideControllerPausesAndChangeEventsSeeTheNewData()
        {
            var renderer = new GameObject("anim").AddComponent<AnimRenderer2D>();
            var data = MovingSprite();
            // With no alpha image, the renderer must still accept the data.
            data.Images[0].alpha = null;
            AnimData2D incoming = null;
            // Only the next argument is kept, which shows what the event sees before the change.
            renderer.OnBeforeAnimChange += (r, old, next) => incoming = next;
            // The controller is passed in rather than made by the renderer.
            renderer.SetAnimData(data, controller: new AnimController2D());
            // The event has already fired, with the new data, by the time SetAnimData returns.
            Assert.Same(data, incoming);
            renderer.Paused = true;
            PlayerLoop.Frame();
            // A paused renderer does not advance, even across a full frame.
            Assert.Equal(0, renderer.CurrentTime);
            renderer.Paused = false;
            PlayerLoop.Frame();
            // After unpausing, exactly one frame step is added.
            Assert.Equal(PlayerLoop.FrameStep, renderer.CurrentTime, 4);
            Object.Destroy(renderer.gameObject);
        }

        [Fact]
        public void DeactivatedRendererReleasesItsController()
        {
            var renderer = new GameObject("anim").AddComponent<AnimRenderer2D>();
            renderer.SetAnimData(MovingSprite());
            // This keeps the first controller so the one made after reactivation can be compared
            // against it.
            var held = renderer.AnimController;

            renderer.gameObject.SetActive(false);
            // Deactivating the object is enough to drop the renderer's controller.
            Assert.Null(renderer.AnimController);
            // The last user released it, so enabling again makes a new one.
            renderer.gameObject.SetActive(true);
            Assert.NotNull(renderer.AnimController);
            Assert.NotSame(held, renderer.AnimController);
            Object.Destroy(renderer.gameObject);
        }

        /// <summary>
        /// Writes a MIDI chunk: the 4-character ASCII id, the body length as 4 big-endian bytes,
        /// then all parts joined. For example, a 6-byte body gives 00 00 00 06.
        /// </summary>
        static byte[] Chunk(string id, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            return Encoding.ASCII.GetBytes(id).Concat(new[] { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length }).Concat(body).ToArray();
        }

        /// <summary>
        /// A track-name meta event (delta 0, FF 03). Its length is one byte, which is a valid
        /// variable-length quantity only for names up to 127 characters.
        /// </summary>
        static byte[] Name(string name) { return new byte[] { 0, 0xFF, 0x03, (byte)name.Length }.Concat(Encoding.ASCII.GetBytes(name)).ToArray(); }

        [Fact]
        public void SyncMidiAnimFollowsTheAnimTrackNotes()
        {
            // 96 ticks a beat at 120 BPM; the "anim" track holds note 62 from beat 1 to beat 3 and ends at beat 6.
            byte[] midi = Chunk("MThd", new byte[] { 0, 1, 0, 2, 0, 96 })
                .Concat(Chunk("MTrk", Name("notes"), new byte[] { 0, 0xFF, 0x51, 3, 0x07, 0xA1, 0x20, 0, 0xFF, 0x2F, 0 }))
                .Concat(Chunk("MTrk", Name("anim"), new byte[] { 0x60, 0x90, 62, 100, 0x81, 0x40, 0x80, 62, 0, 0x82, 0x20, 0xFF, 0x2F, 0 }))
                .ToArray();
            // These are three separate instances, so the reference checks below tell apart which
            // data is shown.
            AnimData2D idle = MovingSprite(), other = MovingSprite(), dance = MovingSprite();
            // The music runs at 120 BPM against this 60, which is where the expected time scale of
            // 120 / 60 = 2 comes from.
            dance.Properties["BPM"] = "60";

            var monster = new GameObject("monster");
            var track = monster.AddComponent<MidiTrackInstance>();
            track.NoteConfig = new MidiNoteTrackConfig { TrackName = "notes", notes = new MidiNoteConfig[0] };
            // Note 60 never sounds in the anim track, so other must never be shown. Note 62 maps
            // to dance.
            track.AnimConfig = new MidiAnimTrackConfig { TrackName = "anim", anims = new[] { new MidiAnimConfig { note = 60, anim = other }, new MidiAnimConfig { note = 62, anim = dance } } };
            monster.AddComponent<SyncMidiAnim>().DefaultAnimData = idle;
            // The renderer is fetched after SyncMidiAnim is added, so it is expected to exist on
            // the same object by then.
            var renderer = monster.GetComponent<AnimRenderer2D>();
            var folder = Path.Combine(Engine.Root, "anim-resources");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "dance.bytes"), midi);
            // The folder is registered so that Resources.Load finds dance.bytes by its bare name.
            Resources.Folders.Add(folder);
            MidiManager.Instance.Load(Resources.Load<TextAsset>("dance"));
            track.Init();

            PlayerLoop.Frame();
            // Before the note plays, the default data is shown.
            Assert.Same(idle, renderer.AnimData);
            // The animation changes half a second (the MIDI delay) after the note starts, and plays
            // at the music's 120 BPM over the animation's own 60.
            Engine.RunUntil(() => renderer.AnimData == dance);
            Assert.Equal(2, renderer.TimeScale, 4);
            // After the note-off (plus the same delay), the default data returns.
            Engine.RunUntil(() => renderer.AnimData == idle);

            // The manager is a shared singleton, so its song is unloaded before the object is
            // destroyed.
            MidiManager.Instance.Unload();
            Object.Destroy(monster);
        }
    }
}
