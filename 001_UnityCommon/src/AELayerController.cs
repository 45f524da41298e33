/*
 * Drives one animation layer. Init creates a child sprite object for image layers, then calls
 * SetTime. SetTime samples the layer's keyframe tracks at a given time and writes position, scale,
 * rotation, opacity and sprite frame to the transforms and the SpriteRenderer. Each Tween overload
 * finds the surrounding keys of one track type and blends them through AEDataHelper. The public
 * fields must be filled before Init. AddChildLayer nests layer objects so their transforms combine
 * through the hierarchy.
 */
using UnityEngine;
using sys;
using sys.res;

public class AELayerController : MonoBehaviour
{
    public float StartTime { get; set; }
    private AELayerController parent_;
    private GameObject gfx_;

    private bool generateColliders_;

    public AEFile aeFile_;
    public AEComp comp_;
    public AELayer layer_;
    public int layerIdx_;

    public void Init(bool generateColliders)
    {
        generateColliders_ = generateColliders;

        // A controller without a layer stops here and never gets an initial SetTime.
        if (layer_ == null)
        {
            return;
        }

        switch (layer_.type_)
        {
            case AELayer.LayerType.TYPE_NONE:
                break;
            case AELayer.LayerType.TYPE_IMAGE:
                {
                    gfx_ = new GameObject("Sprite");
                    gfx_.layer = this.gameObject.layer;
                    gfx_.transform.parent = gameObject.transform;

                    // The first sprite is set only when the layer has sprite keys; SetTime sets
                    // sprites only where this SpriteRenderer exists.
                    if (layer_.keyFrames_IndexNew.frames_.Count != 0)
                    {
                        // Sheets is keyed by the footage name with its extension stripped, and the
                        // first IndexNew key picks the starting frame.
                        string s = Utils.StripExtension(aeFile_.Footage[layer_.resId_]);
                        SpriteRenderer sr = gfx_.AddComponent<SpriteRenderer>();
                        sr.sprite = aeFile_.Sheets[s][layer_.keyFrames_IndexNew.frames_[0].data_.valueA];
                        // The sorting order is the index given by the owning controller, so draw
                        // order follows layer order.
                        sr.sortingOrder = layerIdx_;

                        gfx_.transform.localScale = Vector3.one;
                    }
                }
                break;
            case AELayer.LayerType.TYPE_COMP:
                break;
            case AELayer.LayerType.TYPE_TEXT:
                break;
            case AELayer.LayerType.TYPE_SOUND:
                break;
            default:
                break;
        }

        SetTime(StartTime);
    }

    /// <summary>
    /// The key at or before time and the next key are blended with span = next.time - key.time and
    /// elapsed = time - key.time. For example, keys at 0 and 2 with time 0.5 give a span of 2 and
    /// elapsed 0.5. An empty track returns a default value.
    /// </summary>
    static AEData<float> Tween(KeyFrameType<KeyFrame_Value> keyFrames, float time)
    {
        var frames = keyFrames.frames_;
        if (frames.Count == 0)
        {
            return new AEData<float>();
        }

        // Finds the last key at or before time. Before the first key its value is returned, after
        // the last one the last key's value, unchanged.
        int lastFrameIdx = frames.FindLastIndex(x => (time >= x.time_));
        if (lastFrameIdx != -1 && lastFrameIdx < frames.Count-1)
        {
            return AEDataHelper.tween(ref frames[lastFrameIdx].data_, ref frames[lastFrameIdx + 1].data_, frames[lastFrameIdx + 1].time_ - frames[lastFrameIdx].time_, time - frames[lastFrameIdx].time_);
        }

        return frames[Mathf.Max(lastFrameIdx, 0)].data_;
    }

    /// <summary>
    /// Same lookup as the value overload, for XY key tracks.
    /// </summary>
    static AEData<float, float> Tween(KeyFrameType<KeyFrame_XY> keyFrames, float time)
    {
        var frames = keyFrames.frames_;
        if (frames.Count == 0)
        {
            return new AEData<float, float>();
        }

        int lastFrameIdx = frames.FindLastIndex(x => (time >= x.time_));
        if (lastFrameIdx != -1  && lastFrameIdx < frames.Count-1)
        {
            return AEDataHelper.tween(ref frames[lastFrameIdx].data_, ref frames[lastFrameIdx + 1].data_, frames[lastFrameIdx + 1].time_ - frames[lastFrameIdx].time_, time - frames[lastFrameIdx].time_);
        }

        return frames[Mathf.Max(lastFrameIdx, 0)].data_;
    }

    /// <summary>
    /// Same lookup, for rect tracks with four components.
    /// </summary>
    static AEData<float, float, float, float> Tween(KeyFrameType<KeyFrame_Rect> keyFrames, float time)
    {
        var frames = keyFrames.frames_;
        if (frames.Count == 0)
        {
            return new AEData<float, float, float, float>();
        }
        int lastFrameIdx = frames.FindLastIndex(x => (time >= x.time_));
        if (lastFrameIdx != -1 && lastFrameIdx < frames.Count-1)
        {
            return AEDataHelper.tween(ref frames[lastFrameIdx].data_, ref frames[lastFrameIdx + 1].data_, frames[lastFrameIdx + 1].time_ - frames[lastFrameIdx].time_, time - frames[lastFrameIdx].time_);
        }

        return frames[Mathf.Max(lastFrameIdx, 0)].data_;
    }
    
    /// <summary>
    /// Same lookup, for string tracks; the blend itself is left to AEDataHelper.
    /// </summary>
    static AEData<string> Tween(KeyFrameType<KeyFrame_String> keyFrames, float time)
    {
        var frames = keyFrames.frames_;
        if (frames.Count == 0)
        {
            return new AEData<string>();
        }
        int lastFrameIdx = frames.FindLastIndex(x => (time >= x.time_));
        
        if (lastFrameIdx != -1 && lastFrameIdx < frames.Count-1)
        {
            return AEDataHelper.tween(ref frames[lastFrameIdx].data_, ref frames[lastFrameIdx + 1].data_, frames[lastFrameIdx + 1].time_ - frames[lastFrameIdx].time_, time - frames[lastFrameIdx].time_);
        }

        return frames[Mathf.Max(lastFrameIdx, 0)].data_;
    }

    /// <summary>
    /// Position y and rotation are negated on the way into the transform. Scale keys are
    /// percentages, so 50 becomes 0.5.
    /// </summary>
    public void SetTime(float time)
    {
        var pos = Tween(layer_.keyFrames_Position, time);
        var scale = Tween(layer_.keyFrames_Scale, time);
        var rot = Tween(layer_.keyFrames_Rotation, time);
        var anchor = Tween(layer_.keyFrames_Anchor, time);
        var opa = Tween(layer_.keyFrames_Opacity, time);

        gameObject.transform.localPosition = new Vector3(pos.valueA, -pos.valueB, 0.0f);
        gameObject.transform.localScale = new Vector3(scale.valueA / 100.0f, scale.valueB / 100.0f, 1.0f);
        gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -rot.valueA);

        // Only root layers of a centered composition shift by half its size: a 200 by 100
        // composition subtracts (100, -50), moving the layer 100 left and 50 up.
        if (layer_.parent_ == -1 && comp_.centered_)
        {
            gameObject.transform.localPosition -= new Vector3(comp_.size_.x / 2.0f, -comp_.size_.y / 2.0f, 0.0f);
        }

        var idxNew = Tween(layer_.keyFrames_IndexNew, time);

        // Only an image layer with sprite keys has a SpriteRenderer; other layers move only.
        SpriteRenderer sr = gfx_ != null ? gfx_.GetComponent<SpriteRenderer>() : null;
        if (sr != null)
        {
            string strResId = Utils.StripExtension(aeFile_.Footage[layer_.resId_]);
            // Opacity keys are percentages too: 100 gives alpha 1, and the existing color is kept.
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, opa.valueA/100.0f);
            
            sr.sprite = aeFile_.Sheets[strResId][idxNew.valueA];
            // Anchor values are divided by the sprite's pixel rect size, with x negated: anchor
            // (32, 16) on a 64 by 64 sprite gives a local position of (-0.5, 0.25).
            gfx_.transform.localPosition = new Vector3(-(anchor.valueA / sr.sprite.rect.width), (anchor.valueB / sr.sprite.rect.height), 0.0f);

            gfx_.transform.localScale = Vector3.one;
        }

        // A zero scale on the layer or its sprite, or zero opacity, deactivates the layer after
        // resetting its scale to one. Any other state reactivates it.
        if (
              gameObject.transform.localScale.x == 0.0f 
            || gameObject.transform.localScale.y == 0.0f
            || (gfx_ != null && gfx_.transform.localScale.x == 0.0f)
            || (gfx_ != null && gfx_.transform.localScale.y == 0.0f)
            || opa.valueA == 0.0f
            )
        {
            if(gameObject.activeSelf)
            {
                gameObject.transform.localScale = Vector3.one;
                gameObject.SetActive(false);
            }
        }
        else
        {
            if(!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the logical parent and nests the transform; later SetTime calls overwrite the child's
    /// local values.
    /// </summary>
    public void AddChildLayer(AELayerController aeLayer)
    {
        aeLayer.parent_ = this;
        aeLayer.gameObject.transform.parent = this.gameObject.transform;
    }

    /// <summary>
    /// Samples the anchor track alone, without changing any transform.
    /// </summary>
    public AEData<float, float> GetAnchor(float time)
    {
        return Tween(layer_.keyFrames_Anchor, time);
    }
}
