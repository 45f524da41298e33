// Stand-in for the Unity engine's UI (UnityEngine.UI): components that hold their values. Nothing
// is laid out or drawn; a cross-fade moves the canvas alpha over game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        public string playing { get; private set; }
        /// <summary>
        /// Play only records the state name; no state machine or animation runs. Unity's Play
        /// starts the state.
        /// </summary>
        public void Play(string stateName) { playing = stateName; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, straight between them and flat outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        float from = 1, to = 1, start, duration;

        /// <summary>The alpha the renderer shows now, part way through any cross-fade.</summary>
        public float GetAlpha()
        {
            return duration <= 0 ? to : Mathf.Lerp(from, to, (Time.unscaledTime - start) / duration);
        }
        public Color GetColor() { return tint; }
        public void SetColor(Color color) { tint = color; }
        Color tint = Color.white;

        internal void FadeTo(float alpha, float seconds)
        {
            from = GetAlpha();
            to = alpha;
            start = Time.unscaledTime;
            duration = seconds;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // The fade always runs on unscaled game time, and ignoreTimeScale is ignored. Unity
            // uses scaled time unless that flag is set.
            canvasRenderer.FadeTo(alpha, duration);
        }

        /// <summary>Tints the canvas renderer at once (no tween runs here).</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var c = canvasRenderer.GetColor();
            canvasRenderer.SetColor(new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : c.a));
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
        public Graphic graphic { get; set; }
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }

        /// <summary>Kept within the range, and whole when wholeNumbers is set.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                current = wholeNumbers ? Mathf.Round(v) : v;
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
