/*
 * Extension helpers that destroy objects correctly both in play mode and in the editor, plus small
 * UI helpers for tinting and stretching. In play mode an object is detached from its parent before
 * Destroy, because Destroy only takes effect later in the frame.
 */
using System;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Util
{
   public static class Utils
    {
        public static void Destroy(this GameObject go)
        {
            // Unparenting removes the object from its parent's children at once. Outside play
            // mode, DestroyImmediate is used instead of Destroy.
            if (Application.isPlaying)
            {
                go.transform.SetParent(null);
                GameObject.Destroy(go);
            }
            else
            {
                GameObject.DestroyImmediate(go);
            }
        }

        public static void DestroyChildren(this Transform t)
        {
            // Always destroys index 0. The loop ends because DestroyChild detaches or destroys the
            // child at once, so childCount drops on each pass.
            while (t.childCount != 0)
            {
                t.DestroyChild(0);
            }
        }

        public static void DestroyChild(this Transform t, int idx)
        {
            var child = t.GetChild(idx);
            if (Application.isPlaying)
            {
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
        }

        /// <summary>
        /// Chooses by isEditor rather than isPlaying, so in editor play mode it still destroys at
        /// once. A null or already destroyed object is skipped.
        /// </summary>
        public static void DestroyImmediate(UnityEngine.Object obj)
        {
            if (obj != null)
            {
                if (Application.isEditor)
                    UnityEngine.Object.DestroyImmediate(obj);
                else
                    UnityEngine.Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Zero duration applies the tint at once to every active Graphic in the group's hierarchy;
        /// useAlpha false leaves alpha unchanged.
        /// </summary>
        public static void TintChildren(this CanvasGroup g, Color c)
        {
            var graphics = g.GetComponentsInChildren<Graphic>();
            foreach (var graphic in graphics)
            {
                graphic.CrossFadeColor(c, 0, false, false);
            }
        }

        /// <summary>
        /// Zero inset and size on all four edges, with anchors spanning the whole parent, make the
        /// rect fill its parent with no margin.
        /// </summary>
        public static void StretchToFit(this RectTransform rect)
        {
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 0);
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);
        }
    }
}
