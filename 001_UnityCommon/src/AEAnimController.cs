/*
 * Plays a layered animation from a loaded file. Setting animationFile or currentAnimation only
 * marks the component dirty. The next Update reloads the file if its name changed, rebuilds one
 * child AELayerController per layer of the chosen composition and resets time to -1. On the frame
 * after that, time starts at 0 or at the loop offset. Later frames add Time.deltaTime while
 * playing, wrap or hold at the end and push the time to each layer. Files come from AEResources
 * and are released in Cleanup.
 */
using AdvancedInspector;
using Sirenix.OdinInspector;
using sys.res;
using UnityCommon;
using UnityEngine;

public class AEAnimController : MonoBehaviour
{
    [Inspect]
    public string animationFile
    {
        get { return animationFile_; }
        set {
            if (value == animationFile_)
                return;
            // A new file or animation restarts playback according to autoPlay, even if playing had
            // been turned off.
            playing = autoPlay;
            animationFile_ = value;
            dirty_ = true;
        }
    }

    [Inspect]
    public string currentAnimation
    {
        get { return currentAnimation_; }
        set {
            if (value == currentAnimation_)
                return;
            playing = autoPlay;
            currentAnimation_ = value;
            dirty_ = true;
        }
    }

    [Inspect]
    public float time
    {
        get { return time_; }
        set {
            if (value == time_)
                return;
            time_ = value;

            if (aeFile_ == null)
                return;

            // Clamps to the range -1 to duration: any negative value becomes -1, the not-started
            // marker that UpdateLayers ignores. Without a loaded file the raw value is kept and no
            // layer is touched.
            if (time < 0.0f)
                time_ = -1;
            else
            if (time > duration_)
                time_ = duration_;

            UpdateLayers();
        }
    }

    public float duration
    {
        get { return duration_; }
    }

    public float loopOffset
    {
        get {
            return aeFile_.Compositions[animationIndex_].loopOffset_;
        }
    }

    void Start()
    {
        playing = autoPlay;
        Update();
    }

    void Cleanup()
    {
        if (aeFile_ != null)
        {
            AEResources.Ref().Release(aeFile_);
        }

        aeFile_ = null;
    }

    void OnDestroy()
    {
        Cleanup();
    }

    public int AnimationIndex()
    {
        int idx = -1;
        for (long i = 0; i < aeFile_.Compositions.LongLength; ++i)
        {
            if (currentAnimation_ == aeFile_.Compositions[i].name_)
            {
                idx = (int)i;
                break;
            }
        }
        return idx;
    }

    void Update()
    {
        if (dirty_)
        {
            dirty_ = false;

            // A change of currentAnimation alone keeps the loaded file and only rebuilds the
            // layers.
            if (aeFile_ == null || animationFile_ != aeFile_.Name)
            {
                Cleanup();

                // A missing or empty path leaves aeFile_ null, and nothing plays until a property
                // change marks the component dirty again.
                if (animationFile != null && animationFile != string.Empty && VFS.Exists(animationFile, false))
                {
                    aeFile_ = AEResources.Ref().Get(animationFile);
                }
            }

            if (aeFile_ != null)
            {
                animationIndex_ = AnimationIndex();

                // An unknown name falls back to the first composition and rewrites
                // currentAnimation_ to match it.
                if (animationIndex_ == -1)
                {
                    animationIndex_ = 0;
                    currentAnimation_ = aeFile_.Compositions[animationIndex_].name_;
                }
            }

            // Without a file, Prepare only removes the old layer objects.
            Prepare();

            // -1 marks not started; the next Update picks the start time, after Prepare has set
            // duration_.
            time = -1;
            return;
        }

        if (time_ == -1 && aeFile_ != null)
        {
            time = startAtLoop ? loopOffset : 0.0f;
            startAtLoop = false;
            return;
        }
        else if (aeFile_ == null || playing == false)
        {
            return;
        }

        // Writes time_ directly, bypassing the setter's clamp, so the checks below can see the
        // overshoot.
        time_ += Time.deltaTime;

        if (loopOffset == -1 && time_ > duration_)
        {
            // Without a loop offset, time wraps over the whole duration: duration 2 and time 2.1
            // give 0.1.
            time = Mathf.Repeat(time, duration_);
        }
        else
        if (loopOffset != -1 && time_ > duration_)
        {
            if (duration_ == loopOffset)
            {
                time_ = duration_;
            }
            else
            {
                // Example: duration 3, loopOffset 1 and time 3.2 give Repeat(3.2, 3) = 0.2, plus 1
                // = 1.2.
                time_ = (Mathf.Repeat(time, duration_) + loopOffset);
            }
        }

        UpdateLayers();
    }

    private void UpdateLayers()
    {
        if (time == -1)
        {
            return;
        }
        
        foreach (AELayerController child in children_)
        {
            child.SetTime(time_);
        }
    }

    void Prepare()
    {
        if (children_ != null)
            foreach (AELayerController child in children_)
                Destroy(child.gameObject);
        if (aeFile_ == null)
        {
            children_ = null;
            return;
        }
        
        sys.res.AEComp comp = aeFile_.Compositions[animationIndex_];
        children_ = new AELayerController[comp.layers_.Length];

        // duration_ becomes the largest lifeEnd_ of any layer, so the animation lasts until its
        // last layer ends.
        duration_ = 0;
        for (int i = 0; i < comp.layers_.Length; ++i)
        {
            GameObject obj = new GameObject(comp.layers_[i].name_);
            obj.transform.parent = gameObject.transform;
            obj.layer = gameObject.layer;
            children_[i] = obj.AddComponent<AELayerController>();
            children_[i].StartTime = startAtLoop ? loopOffset : 0.0f;
            children_[i].aeFile_ = aeFile_;
            children_[i].comp_ = comp;
            children_[i].layer_ = comp.layers_[i];
            // Earlier layers get higher sorting orders and draw over later ones: with three
            // layers, index 0 gets 3 and index 2 gets 1.
            children_[i].layerIdx_ = comp.layers_.Length - i;
            duration_ = Mathf.Max(duration_, comp.layers_[i].lifeEnd_);
        }

        // Parenting runs as a second pass so that a layer's parent_ index can point to any layer,
        // earlier or later, because all controllers already exist.
        for (int i = 0; i < comp.layers_.Length; ++i)
        {
            int parent = comp.layers_[i].parent_;
            if (parent != -1)
            {
                children_[parent].AddChildLayer(children_[i]);
            }
        }

        foreach (AELayerController aeLayer in children_)
            aeLayer.Init(generateColliders);
    }

    public bool startAtLoop;

    public bool autoPlay = true;
    public bool playing = true;
    public bool generateColliders;

    [HideInInspector, SerializeField]
    private string currentAnimation_   = string.Empty;
    
    [HideInInspector, SerializeField]
    private string animationFile_       = null;
    
    [HideInInspector, SerializeField]
    private sys.res.AEFile aeFile_      = null;
    
    private int animationIndex_         = 0;

    private float time_                 = 0;
    
    private float duration_             = 0;
    private bool dirty_                 = true;

    private AELayerController[] children_;

    public Vector2 size
    {
        get {
            if (aeFile_ != null)
                return aeFile_.Compositions[animationIndex_].size_;
            return Vector2.zero;
        }
    }
    
    public Vector2 pivotOffset
    {
        get {
            Vector2 offset = Vector2.zero;
            if (aeFile_ != null && aeFile_.Compositions[animationIndex_].centered_)
            {
                offset.x += -0.5f;
                offset.y +=  0.5f;
            }
            return offset;
        }
    }
}
