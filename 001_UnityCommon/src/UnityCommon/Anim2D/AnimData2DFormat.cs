/*
 * Serializable keyframes, each holding a time, a value and a step or linear key mode, with an
 * array wrapper that holds one track's keys.
 */
using System;

namespace UnityCommon.Anim2D
{
    [Serializable]
    public struct AnimData2DBezierKeyFrame
    {
        public enum KeyType
        {
            Step,
            Linear
        }

        public float time;
        public float value;
        public KeyType keytype;
    }

    [Serializable]
    public struct AnimData2DBezierFrameArray
    {
        public AnimData2DBezierKeyFrame[] Values;
    }
}
