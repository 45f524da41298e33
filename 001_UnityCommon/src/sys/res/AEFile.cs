/*
 * Turns an animation asset loaded through Unity Resources into compositions of layers, and
 * computes values between keyframes. AEFile.Initialize loads the asset, records the footage names
 * and loads each footage's packed sprites into a table keyed by name. It then has AEComp.parse
 * build each composition, which creates its layers in file order and takes its duration from their
 * last key times. AELayer.parse sorts its XML frames by time and, for each property keyed in a
 * frame, adds a typed keyframe whose value AEDataHelper.Parse reads. The AEDataHelper.tween
 * overloads later blend two such keys, while Release drops only the sprite table.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace sys {
namespace res {
    public abstract class AEDataType
    {
        public InterpType interp_;
    }

    /// <summary>
    /// Each value shape (one float, an XY pair, a rect, a string) has a matching pair of overloads:
    /// Parse copies a keyframe's values and interpolation mode from its XML node, and tween derives
    /// the value at a time between a previous and a next key.
    /// </summary>
    public static class AEDataHelper
    {
        /// <summary>
        /// Keyframes marked LINEAR interpolate; every other mode holds its value until the next
        /// key.
        /// </summary>
        public static void Parse(ref AEData<float> data, xml_AEDataValue node)
        {
            data.interpolation = (node.immediate == xml_Immediate.LINEAR) ? InterpType.INTERP_LINEAR : InterpType.INTERP_NONE;
            // Only the value and the mode are read from the node; the key's time is set by the
            // caller in AELayer.addKeyFrame.
            data.valueA = node.value;
        }

        public static AEData<float> tween(ref AEData<float> previous, ref AEData<float> next, float needed, float passed)
        {
            // Only the value fields of the result are filled, so its interpolation keeps whatever
            // a fresh AEData holds.
            AEData<float> val = new AEData<float>();
            // Like the XY and rect overloads, the curve is the previous key's mode.
            switch (previous.interpolation)
            {
                // Parse only ever sets NONE or LINEAR; any other mode would match neither case and
                // return the fresh, unfilled fields.
                case InterpType.INTERP_NONE:
                    val.valueA = previous.valueA;
                    break;
                case InterpType.INTERP_LINEAR:
                    // Linear blend by elapsed fraction: 0 to 10 over needed 2, passed 0.5, gives
                    // 2.5.
                    val.valueA = previous.valueA + (next.valueA - previous.valueA) * passed / needed;
                    break;
            }
            return val;
        }

        public static void Parse(ref AEData<float, float> data, xml_AEDataXY node)
        {
            // Same mode mapping as the single-value overload; x goes to valueA and y to valueB,
            // the order that tween blends them in.
            data.interpolation = (node.immediate == xml_Immediate.LINEAR) ? InterpType.INTERP_LINEAR : InterpType.INTERP_NONE;
            data.valueA = node.x;
            data.valueB = node.y;
        }

        public static AEData<float, float> tween(ref AEData<float, float> previous, ref AEData<float, float> next, float needed, float passed)
        {
            AEData<float, float> val = new AEData<float, float>();
            switch (previous.interpolation)
            {
                case InterpType.INTERP_NONE:
                    val.valueA = previous.valueA;
                    val.valueB = previous.valueB;
                    break;
                case InterpType.INTERP_LINEAR:
                    // The fraction is computed once for both axes and is not clamped, so passed
                    // greater than needed carries the value past next. Example: previous (0, 100),
                    // next (10, 50), needed 4, passed 1 gives 0.25 and a result of (2.5, 87.5).
                    float percentBetween = passed/needed;
                    val.valueA = previous.valueA + (next.valueA - previous.valueA) * percentBetween;
                    val.valueB = previous.valueB + (next.valueB - previous.valueB) * percentBetween;
                    break;
            }
            return val;
        }

        public static void Parse(ref AEData<float, float, float, float> data, xml_AEDataRect node)
        {
            // x, y, w and h fill valueA to valueD in that order, which the rect tween relies on
            // when it blends each component.
            data.interpolation = (node.immediate == xml_Immediate.LINEAR) ? InterpType.INTERP_LINEAR : InterpType.INTERP_NONE;
            data.valueA = node.x;
            data.valueB = node.y;
            data.valueC = node.w;
            data.valueD = node.h;
        }

        public static AEData<float, float, float, float> tween(ref AEData<float, float, float, float> previous, ref AEData<float, float, float, float> next, float needed, float passed)
        {
            AEData<float, float, float, float> val = new AEData<float, float, float, float>();
            switch (previous.interpolation)
            {
                case InterpType.INTERP_NONE:
                    val.valueA = previous.valueA;
                    val.valueB = previous.valueB;
                    val.valueC = previous.valueC;
                    val.valueD = previous.valueD;
                    break;
                case InterpType.INTERP_LINEAR:
                    // All four components share one fraction, so position and size move in step;
                    // passed 0 returns the previous rect exactly.
                    float percentBetween = passed/needed;
                    val.valueA = previous.valueA + (next.valueA - previous.valueA) * percentBetween;
                    val.valueB = previous.valueB + (next.valueB - previous.valueB) * percentBetween;
                    val.valueC = previous.valueC + (next.valueC - previous.valueC) * percentBetween;
                    val.valueD = previous.valueD + (next.valueD - previous.valueD) * percentBetween;
                    break;
            }
            return val;
        }

        public static void Parse(ref AEData<string> data, xml_AEDataString node)
        {
            // String keys still record LINEAR when the node says so, though the string tween below
            // never reads the mode.
            data.interpolation = (node.immediate == xml_Immediate.LINEAR) ? InterpType.INTERP_LINEAR : InterpType.INTERP_NONE;
            data.valueA = node.value;
        }

        /// <summary>
        /// Strings never blend; the previous value holds until the next key's time is reached.
        /// </summary>
        public static AEData<string> tween(ref AEData<string> previous, ref AEData<string> next, float needed, float passed)
        {
            // The switch happens when passed reaches needed: with needed 2, passed 1.9 gives the
            // previous text and passed 2 gives the next.
            return passed < needed ? new AEData<string>(){ valueA = previous.valueA } : new AEData<string>(){ valueA = next.valueA };
        }
    }

    /// <summary>
    /// time_ is the frame time taken from the sorted XML frames, and key_ is fixed by each concrete
    /// subclass's constructor so a frame records which property it animates.
    /// </summary>
    public abstract class KeyFrame
    {
        public float    time_;
        public KeyType  key_;
    };

    public class KeyFrame_Value : KeyFrame
    {
        public AEData<float> data_ = new AEData<float>();

        public void parse(xml_AEDataValue node)
        {
            AEDataHelper.Parse(ref data_, node);
        }
    }

    public class KeyFrame_XY : KeyFrame
    {
        public AEData<float, float>    data_ = new AEData<float, float>();

        public void parse(xml_AEDataXY node)
        {
            AEDataHelper.Parse(ref data_, node);
        }
    }

    public class KeyFrame_Rect : KeyFrame
    {
        public AEData<float, float, float, float>    data_ = new AEData<float, float, float, float>();

        public void parse(xml_AEDataRect node)
        {
            AEDataHelper.Parse(ref data_, node);
        }
    }

    public class KeyFrame_String : KeyFrame
    {
        public AEData<string>    data_ = new AEData<string>();

        public void parse(xml_AEDataString node)
        {
            AEDataHelper.Parse(ref data_, node);
        }
    }

    /// <summary>
    /// These subclasses add nothing but their key_ value, and addKeyFrame&lt;T&gt; creates them so
    /// that each stored frame carries its property kind.
    /// </summary>
    public class Position : KeyFrame_XY { public Position() : base() { key_ = KeyType.POSITION; } }
    public class Scale : KeyFrame_XY { public Scale() : base() { key_ = KeyType.SCALE; } }
    public class Anchor : KeyFrame_XY { public Anchor() : base() { key_ = KeyType.ANCHOR; } }
    public class Rotation : KeyFrame_Value { public Rotation() : base() { key_ = KeyType.ROTATION; } }
    public class Opacity : KeyFrame_Value { public Opacity() : base() { key_ = KeyType.OPACITY; } }
    public class Mask : KeyFrame_Rect { public Mask() : base() { key_ = KeyType.MASK; } }
    public class Cell : KeyFrame_XY { public Cell() : base() { key_ = KeyType.CELL; } }
    public class Index : KeyFrame_Value { public Index() : base() { key_ = KeyType.INDEX; } }
    public class AnimDepth : KeyFrame_Value { public AnimDepth() : base() { key_ = KeyType.DEPTH; } }
    public class IndexNew : KeyFrame_String { public IndexNew() : base() { key_ = KeyType.INDEX_NEW; } }

    /// <summary>
    /// Frames are kept in ascending time order, which the lookup in the layer controller relies on.
    /// </summary>
    public class KeyFrameType<T>
    {
        public List<T> frames_ = new List<T>();
    };

    /// <summary>
    /// One animated object of a composition. parse fills the identity fields, the type, the blend
    /// mode, the life span and the per-property keyframe lists from one XML node.
    /// </summary>
    public class AELayer
    {
        public string   name_;
        /// <summary>
        /// Index of the parent layer, or -1 as the constructor leaves it until parse reads the XML.
        /// </summary>
        public int      parent_;
        public int      id_;
        public int      resId_;
        public LayerType    type_;
        /// <summary>
        /// lifeStart_ and lifeEnd_ are the earliest and latest frame times, and both stay -1 for a
        /// layer with no frames.
        /// </summary>
        public float    lifeStart_;
        public float    lifeEnd_;
        public BlendType blend_;

        public enum LayerType
        {
            TYPE_NONE       = 0,
            TYPE_IMAGE      = 1,
            TYPE_COMP       = 2,
            TYPE_TEXT       = 3,
            TYPE_SOUND      = 4,
            TYPE_PARTICLE   = 5
        };

        public KeyFrameType<KeyFrame_XY>          keyFrames_Position     = new KeyFrameType<KeyFrame_XY>();
        public KeyFrameType<KeyFrame_XY>          keyFrames_Scale        = new KeyFrameType<KeyFrame_XY>();
        public KeyFrameType<KeyFrame_XY>          keyFrames_Anchor       = new KeyFrameType<KeyFrame_XY>();
        public KeyFrameType<KeyFrame_Value>       keyFrames_Rotation     = new KeyFrameType<KeyFrame_Value>();
        public KeyFrameType<KeyFrame_Value>       keyFrames_Opacity      = new KeyFrameType<KeyFrame_Value>();
        public KeyFrameType<KeyFrame_Rect>        keyFrames_Mask         = new KeyFrameType<KeyFrame_Rect>();
        public KeyFrameType<KeyFrame_Value>       keyFrames_Index        = new KeyFrameType<KeyFrame_Value>();
        public KeyFrameType<KeyFrame_XY>          keyFrames_Cell         = new KeyFrameType<KeyFrame_XY>();
        public KeyFrameType<KeyFrame_Value>       keyFrames_AnimDepth    = new KeyFrameType<KeyFrame_Value>();
        public KeyFrameType<KeyFrame_String>      keyFrames_IndexNew     = new KeyFrameType<KeyFrame_String>();

        public AELayer()
        {
            parent_ = -1;
        }

        /// <summary>
        /// Reads one layer from its XML node and splits its frames into one keyframe list per
        /// property.
        /// </summary>
        public void parse(xml_AEObj node)
        {
            name_ = node.name;

            // A null parent string throws at IndexOf, and a prefix that is not a whole number
            // makes Convert.ToInt32 throw a FormatException.
            string strParentId = node.parent;
            // Only the number before a colon is used as the parent index, so "3:x" gives 3.
            int idx = strParentId.IndexOf(':');
            string numberStr = idx == -1 ? strParentId : strParentId.Substring(0, strParentId.IndexOf(':'));
            parent_ = System.Convert.ToInt32(numberStr);
            
            id_ = node.id;

            // Any XML type not matched below leaves the layer as TYPE_NONE.
            type_ = LayerType.TYPE_NONE;
            if (node.type == xml_AEType.TYPE_IMAGE)
            {
                type_ = LayerType.TYPE_IMAGE;
            }
            else if (node.type == xml_AEType.TYPE_COMP)
            {
                type_ = LayerType.TYPE_COMP;
            }
            else if (node.type == xml_AEType.TYPE_TEXT)
            {
                type_ = LayerType.TYPE_TEXT;
            }
            else if (node.type == xml_AEType.TYPE_SOUND)
            {
                type_ = LayerType.TYPE_SOUND;
            }

            // HACK!
            int nPsIdx = node.name.IndexOf(".psi");
            // A name containing ".psi" makes the layer a particle layer whatever its XML type was,
            // since this check runs after the type mapping.
            if (nPsIdx != -1)
            {
                type_ = LayerType.TYPE_PARTICLE;
            }

            // The resource id is stored as given, and only a later consumer gives it meaning.
            resId_ = node.refId;

            // Only ADDITIVE is mapped; every other XML blend mode leaves the layer at Normal.
            blend_ = BlendType.Normal;
            switch (node.blend)
            {
                case xml_AEBlend.ADDITIVE:
                    blend_ = BlendType.Additive;
                    break;
                default:
                    break;
            }

            lifeStart_ = -1;
            lifeEnd_ = -1;

            // Sorting by time keeps each keyframe list in order; two frames with the same time
            // make SortedList.Add throw.
            SortedList<float, xml_AEFrame> sortedFrames = new SortedList<float, xml_AEFrame>();
            
            foreach (xml_AEFrame frame in node.animFrame)
            {
                float time = frame.time;
                sortedFrames.Add(time, frame);
                // lifeEnd_ becomes the latest frame time, and stays -1 for a layer with no frames.
                if (time > lifeEnd_)
                {
                    lifeEnd_ = time;
                }
            }
            
            // The slots follow their labels; font is counted here but has no keyframe list below,
            // so font keys never reach this layer.
            int [] anims = {
                0,    // pos
                0,    // scale
                0,    // anchor
                0,    // rot
                0,    // opacity
                0,    // mask
                0,    // index
                0,    // cell
                0,    // font
                0,    // depth
                0,    // new index
            };

            // These counts are collected but nothing below reads them.
            foreach (xml_AEFrame animFrame in sortedFrames.Values)
            {
                if (animFrame.animMask.immediate != 0) anims[5]++;
                if (animFrame.animAnchor.immediate != 0) anims[2]++;
                if (animFrame.animPosition.immediate != 0) anims[0]++;
                if (animFrame.animScale.immediate != 0) anims[1]++;
                if (animFrame.animRotation.immediate != 0) anims[3]++;
                if (animFrame.animOpacity.immediate != 0) anims[4]++;
                if (animFrame.animCell.immediate != 0) anims[7]++;
                if (animFrame.animIndex.immediate != 0) anims[6]++;
                if (animFrame.animFont.immediate != 0) anims[8]++;
                if (animFrame.animDepth.immediate != 0) anims[9]++;
                if (animFrame.animIndexNew.immediate != 0) anims[10]++;
            }

            // SortedList enumerates in ascending key order, so each property list below is filled
            // in time order and needs no later sort.
            foreach (KeyValuePair<float, xml_AEFrame> pair in sortedFrames)
            {
                // The first sorted frame gives the earliest time, which becomes lifeStart_.
                if (lifeStart_ < 0)
                {
                    lifeStart_ = pair.Key;
                }
                
                // A property with immediate 0 has no key in that frame, so only actual keys enter
                // each list.
                if (pair.Value.animMask.immediate != 0)
                {
                    addKeyFrame<Mask>(ref keyFrames_Mask, pair.Value.animMask, pair.Key);
                }

                if (pair.Value.animAnchor.immediate != 0)
                {
                    addKeyFrame<Anchor>(ref keyFrames_Anchor, pair.Value.animAnchor, pair.Key);
                }

                if (pair.Value.animPosition.immediate != 0)
                {
                    addKeyFrame<Position>(ref keyFrames_Position, pair.Value.animPosition, pair.Key);
                }

                if (pair.Value.animScale.immediate != 0)
                {
                    addKeyFrame<Scale>(ref keyFrames_Scale, pair.Value.animScale, pair.Key);
                }

                if (pair.Value.animRotation.immediate != 0)
                {
                    addKeyFrame<Rotation>(ref keyFrames_Rotation, pair.Value.animRotation, pair.Key);
                }

                if (pair.Value.animOpacity.immediate != 0)
                {
                    addKeyFrame<Opacity>(ref keyFrames_Opacity, pair.Value.animOpacity, pair.Key);
                }

                if (pair.Value.animCell.immediate != 0)
                {
                    addKeyFrame<Cell>(ref keyFrames_Cell, pair.Value.animCell, pair.Key);
                }

                if (pair.Value.animIndex.immediate != 0 )
                {
                    addKeyFrame<Index>(ref keyFrames_Index, pair.Value.animIndex, pair.Key);
                }

                if (pair.Value.animDepth.immediate != 0)
                {
                    addKeyFrame<AnimDepth>(ref keyFrames_AnimDepth, pair.Value.animDepth, pair.Key);
                }
                if (pair.Value.animIndexNew.immediate != 0)
                {
                    addKeyFrame<IndexNew>(ref keyFrames_IndexNew, pair.Value.animIndexNew, pair.Key);
                }
            }
        }

        /// <summary>
        /// Adds a keyframe of the concrete type T to the list at the given time; the list order
        /// follows the caller's order.
        /// </summary>
        public void addKeyFrame<T>(ref KeyFrameType<KeyFrame_Value> keyFrames, xml_AEDataValue node, float time) where T : KeyFrame_Value, new()
        {
            // The frame is added to the list before its time and data are set; this works because
            // the list holds a reference to the same object. The new T() call also sets key_
            // through the subclass constructor.
            T frame = new T();
            keyFrames.frames_.Add(frame);
            frame.time_ = time;

            AEDataHelper.Parse(ref frame.data_, node);
        }

        /// <summary>
        /// The XY, rect and string overloads below repeat the same steps for their keyframe shape,
        /// and C# picks the overload from the list type and node type that the caller passes.
        /// </summary>
        public void addKeyFrame<T>(ref KeyFrameType<KeyFrame_XY> keyFrames, xml_AEDataXY node, float time) where T : KeyFrame_XY, new()
        {
            T frame = new T();
            keyFrames.frames_.Add(frame);
            frame.time_ = time;

            AEDataHelper.Parse(ref frame.data_, node);
        }

        public void addKeyFrame<T>(ref KeyFrameType<KeyFrame_Rect> keyFrames, xml_AEDataRect node, float time) where T : KeyFrame_Rect, new()
        {
            T frame = new T();
            keyFrames.frames_.Add(frame);
            frame.time_ = time;

            AEDataHelper.Parse(ref frame.data_, node);
        }

        public void addKeyFrame<T>(ref KeyFrameType<KeyFrame_String> keyFrames, xml_AEDataString node, float time) where T : KeyFrame_String, new()
        {
            T frame = new T();
            keyFrames.frames_.Add(frame);
            frame.time_ = time;

            AEDataHelper.Parse(ref frame.data_, node);
        }
    };

    /// <summary>
    /// One composition: its size, loop and centring settings from XML, plus layers parsed in file
    /// order so layers_[j] matches the j-th XML object.
    /// </summary>
    public class AEComp
    {
        public string      name_;
        /// <summary>
        /// parse never reads a frame rate, so fps_ always keeps the constructor's 30.
        /// </summary>
        public int         fps_;
        /// <summary>
        /// id_ stays -1 until AEFile.Initialize sets it to the composition's position in the file.
        /// </summary>
        public int         id_;
        public Vector2     size_;
        public float       loopOffset_;
        public float       duration_;
        public bool        centered_;
        // anim obs
        public AELayer[]        layers_;

        public AEComp()
        {
            fps_ = 30;
            size_ = Vector2.zero;
            id_ = -1;
            // -1 means no loop offset unless the data sets one.
            loopOffset_ = -1;
            centered_ = false;
        }

        public void parse(xml_AEComp node)
        {
            name_ = node.name;
            size_ = new Vector2(node.width, node.height);
            loopOffset_ = node.loopOffset;
            centered_ = node.centered;

            // The array is sized from the XML object count, so an empty animObj gives no layers
            // and a duration of 0.
            layers_ = new AELayer[node.animObj.LongLength];

            // parse layers
            for (int j = 0; j < node.animObj.Length; j++)
            {
                AELayer layer = new AELayer();
                layers_[j] = layer;
                layer.parse(node.animObj[j]);
            }

            // The duration is the latest layer end, never below 0.
            duration_ = 0;
            foreach (AELayer layer in layers_)
            {
                if (layer.lifeEnd_ > duration_)
                    duration_ = layer.lifeEnd_;
            }
        }
    }
    
    /// <summary>
    /// A resource built from a Resources asset: it holds the footage names, the sprite tables and
    /// the parsed compositions. Initialize must run before any of these fields are read.
    /// </summary>
    public class AEFile : IResourceFile
    {
        public string               Name { get; set; }
        // file name of sprite sheet
        public string[]             Footage;
        /// <summary>
        /// Compositions[i].id_ equals i, because Initialize numbers them by position.
        /// </summary>
        public AEComp[]             Compositions;
        /// <summary>
        /// The outer key is the result of Utils.StripExtension on a footage name, and the inner key
        /// is a sprite name within that packed sheet.
        /// </summary>
        public Dictionary<string, Dictionary<string, Sprite>>    Sheets;

        /// <summary>The file is parsed from its asset by Initialize and keeps no raw data.</summary>
        public Stream GetStream()
        {
            throw new System.NotSupportedException("AEFile keeps no raw data once parsed");
        }

        /// <summary>Drops the loaded sprite sheets; the shared AE resources call this when the last
        /// holder lets go.</summary>
        public void Release()
        {
            Sheets = null;
        }

        public void Initialize(string filename)
        {
            Name = filename;
            // Loaded from Resources by file name only, so the directory and extension in filename
            // are ignored.
            xml_AEAnim anim = Resources.Load<xml_AEAnim>(Path.GetFileNameWithoutExtension(filename));

            // If nothing loads under that name, anim is null and this line throws, before any
            // field except Name is set.
            Compositions = new AEComp[anim.animComp.Length];
            Footage = new string[anim.animImage.Length];
            for (int j = 0; j < anim.animImage.Length; j++)
            {
                string footage = anim.animImage[j].name;
                // Footage names drop ".png" so they match the packed sheet paths and the keys used
                // by layers through resId_.
                footage = footage.Replace(".png", string.Empty);
                Footage[j] = footage;
            }

            Sheets = new Dictionary<string, Dictionary<string, Sprite>>();
            // A footage name that appears twice replaces its sheet with a freshly built dictionary
            // of the same sprites.
            foreach (string sheet in Footage)
            {
                string stripped = Utils.StripExtension(sheet);

                // Resources.LoadAll returns an empty array when no packed sheet exists at that
                // path, which leaves an empty dictionary for that footage.
                Sprite[] sprites = Resources.LoadAll<Sprite>("Images/Packed/" + stripped);

                Dictionary<string, Sprite> sheetDict;
                // Sprites are looked up by name inside each sheet; a repeated sprite name keeps
                // the last one loaded.
                Sheets[stripped] = sheetDict = new Dictionary<string, Sprite>();

                foreach (Sprite sprite in sprites)
                {
                    sheetDict[sprite.name] = sprite;
                }
            }

            // Compositions are numbered by their position in the file.
            for (int i = 0; i < anim.animComp.Length; i++)
            {
                AEComp comp = new AEComp();
                comp.id_ = i;
                comp.parse(anim.animComp[i]);

                Compositions[i] = comp;
            }
        }
    }

    /// <summary>
    /// Exposes a ResourceManager of AEFile through the SingletonStatic base, and its own body adds
    /// nothing.
    /// </summary>
    public class AEResources : SingletonStatic<ResourceManager<sys.res.AEFile>>
    {
    }
} // namespace res
} // namespace sys
