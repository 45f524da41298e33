// JOBS 34: AE animation: the binary format, the AEFile model from the Resources asset, playback.
using System;
using System.IO;
using System.Text;
using sys.res;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// The test builds an animation file in memory, reads it into the model, stores that model as a
    /// Resources asset, and plays it back.
    /// </summary>
    public class AETests
    {
        /// <summary>Writes little-endian fields padded to their natural alignment, as ByteStream reads them.</summary>
        class AEWriter
        {
            /// <summary>
            /// The stream is public so the finished bytes can be taken with ToArray.
            /// </summary>
            public readonly MemoryStream Stream = new MemoryStream();
            readonly BinaryWriter w;
            public AEWriter() { w = new BinaryWriter(Stream); }
            /// <summary>
            /// Zero bytes are written until the length is a multiple of n. For example, a length of
            /// 5 with Align(4) writes 3 zeros.
            /// </summary>
            public void Align(int n) { while (Stream.Length % n != 0) w.Write((byte)0); }
            public void Int(int v) { Align(4); w.Write(v); }
            public void Short(short v) { Align(2); w.Write(v); }
            /// <summary>
            /// Single bytes need no alignment, so each mode byte sits right before its padded
            /// float.
            /// </summary>
            public void SByte(sbyte v) { w.Write(v); }
            public void Float(float v) { Align(4); w.Write(v); }
            public void Str(string s)
            {
                // The length counts the NUL terminator. For "walk" that is Int(5), 5 bytes, then 3
                // padding bytes, so 12 bytes from an aligned start.
                var bytes = Encoding.UTF8.GetBytes(s + "\0");
                Int(bytes.Length);
                w.Write(bytes);
                Align(4);
            }
            // Mode bytes: -1 no key, 0 linear, 1 hold.
            public void XY(sbyte mode, float x, float y) { SByte(mode); Float(x); Float(y); }
            /// <summary>
            /// Value writes a mode byte followed by one float, padded the same way as XY.
            /// </summary>
            public void Value(sbyte mode, float v) { SByte(mode); Float(v); }

            /// <summary>
            /// Only position and opacity take the given mode. Every other property gets a fixed
            /// mode and value.
            /// </summary>
            public void Frame(float time, sbyte mode, float x, float y, float opacity, string sprite)
            {
                Float(time);
                SByte(-1); Float(0); Float(0); Float(0); Float(0);          // mask
                XY(1, 0, 0);                                               // anchor
                XY(mode, x, y);                                            // position
                XY(1, 100, 100);                                           // scale
                Value(-1, 0);                                              // rotation
                Value(mode, opacity);                                      // opacity
                XY(-1, 0, 0);                                              // cell
                Value(-1, 0);                                              // index
                Value(-1, 0);                                              // depth
                SByte(1); Str(sprite);                                     // sprite name
                SByte(-1); SByte(0); Int(0); SByte(0); SByte(0); SByte(0); Int(0); Str(""); Float(0); Float(0); // font
            }

            public void Layer(string name, string parent, short id, int frames, xml_AEType type = xml_AEType.TYPE_IMAGE)
            {
                // The layer header is name, parent, id, the type as an int, a zero short, a zero
                // int, and the frame count that says how many Frame calls follow.
                Str(name); Str(parent); Short(id); Int((int)type); Short(0); Int(0); Int(frames);
            }
        }

        static byte[] WalkFile()
        {
            var f = new AEWriter();
            f.Int(1);
            f.Str("sheet.png"); f.Short(0); f.Short(64); f.Short(64);
            f.Int(1);
            // The composition is "walk", 100 by 50, with loop offset -1. The final Int(3) matches
            // the three layers written after it.
            f.Str("walk"); f.Short(100); f.Short(50); f.Float(-1); f.SByte(0); f.Int(3);
            f.Layer("body", "-1", 1, 2);
            // Body keys: at time 0 the position goes linearly from (0,0), and opacity from 100; at
            // time 1 the key is a hold at (10,20) with opacity 50 and sprite "b".
            f.Frame(0, 0, 0, 0, 100, "a");
            f.Frame(1, 1, 10, 20, 50, "b");
            f.Layer("head", "0:body", 2, 1);
            f.Frame(0, 1, 5, 5, 100, "a");
            // A layer with no image whose first key comes half-way.
            f.Layer("shadow", "-1", 3, 2, xml_AEType.TYPE_NONE);
            f.Frame(0.5f, 1, 30, 5, 100, "a");
            f.Frame(1, 1, 40, 5, 100, "a");
            return f.Stream.ToArray();
        }

        [Fact]
        public void BinaryFileBecomesModelAndPlays()
        {
            var anim = ScriptableObject.CreateInstance<xml_AEAnim>();
            // The asserts below fix the mode mapping: written 1 reads back as NONE and written -1
            // as UNSET.
            anim.read(new ByteStream(new MemoryStream(WalkFile())));

            Assert.Equal("sheet.png", anim.animImage[0].name);
            var comp = anim.animComp[0];
            Assert.Equal(("walk", 100, 50, -1f), (comp.name, comp.width, comp.height, comp.loopOffset));
            Assert.Equal(new[] { "body", "head", "shadow" }, Array.ConvertAll(comp.animObj, o => o.name));
            var end = comp.animObj[0].animFrame[1];
            Assert.Equal((1f, 10f, 20f, xml_Immediate.NONE), (end.time, end.animPosition.x, end.animPosition.y, end.animPosition.immediate));
            Assert.Equal(("b", xml_Immediate.UNSET), (end.animIndexNew.value, end.animMask.immediate));

            // The asset as Resources gives it: JsonUtility JSON, next to the packed sheet.
            var folder = Path.Combine(Engine.Root, "ae-resources");
            Directory.CreateDirectory(Path.Combine(folder, "Images", "Packed"));
            File.WriteAllText(Path.Combine(folder, "walkanim.asset"), JsonUtility.ToJson(anim));
            // The sheet file lists one sprite name per line, which becomes the sheet's keys "a"
            // and "b".
            File.WriteAllText(Path.Combine(folder, "Images", "Packed", "sheet.png"), "a\nb\n");
            Resources.Folders.Add(folder);

            // The asset is looked up by name alone. The .asset file written above is what gets
            // found.
            var file = AEResources.Ref().Get("walkanim");
            Assert.Equal(new[] { "sheet" }, file.Footage);
            Assert.Equal(new[] { "a", "b" }, file.Sheets["sheet"].Keys);
            var model = file.Compositions[0];
            // The duration is 1, the time of the last key. The head layer's parent "0:body"
            // resolves to index 0.
            Assert.Equal(("walk", 1f, 0), (model.name_, model.duration_, model.layers_[1].parent_));
            Assert.Equal(2, model.layers_[0].keyFrames_Position.frames_.Count);
            AEResources.Ref().Release(file);
            // Releasing the file clears its Sheets.
            Assert.Null(file.Sheets);

            using var log = new Engine.LogRecorder();
            var controller = new GameObject("anim").AddComponent<AEAnimController>();
            controller.animationFile = "walkanim";
            // Frames run until the controller's time moves past 0, that is, until playback has
            // begun.
            Engine.RunUntil(() => controller.time > 0);
            var body = controller.transform.Find("body");
            var head = body.Find("head");
            // The checks run at the moment playback began and again after 12 more frames. Each
            // time, t must lie between the two body keys.
            foreach (var frames in new[] { 0, 12 })
            {
                for (int i = 0; i < frames; i++)
                    PlayerLoop.Frame();
                float t = controller.time;
                Assert.InRange(t, 0.01f, 0.99f);
                // The position is interpolated linearly and y is flipped. For example, t = 0.5
                // gives (5, -10).
                Assert.Equal(10 * t, body.localPosition.x, 3);
                Assert.Equal(-20 * t, body.localPosition.y, 3);
                // Opacity blends like position: the earlier key is linear.
                Assert.Equal(1 - 0.5f * t, body.Find("Sprite").GetComponent<SpriteRenderer>().color.a, 3);
                // Before its first key a layer holds that key's value.
                Assert.Equal(new Vector3(30, -5, 0), controller.transform.Find("shadow").localPosition);
            }
            // The head's single hold key at (5,5) becomes (5,-5) relative to the body.
            Assert.Equal(new Vector3(5, -5, 0), head.localPosition);
            // The sprite stays "a", from the first key, while t is below 1, where "b" is keyed.
            Assert.Equal("a", body.Find("Sprite").GetComponent<SpriteRenderer>().sprite.name);
            Assert.DoesNotContain(log.Messages, m => m.StartsWith("Exception"));
        }
    }
}
