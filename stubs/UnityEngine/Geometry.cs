// Stand-in for Unity's UnityEngine.Rect, Bounds, AnimationCurve and Keyframe (headless, for this game's scripts).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        /// <summary>
        /// Unity's Bounds exposes extents as a public property; here it is private and reachable
        /// only through size, min and max.
        /// </summary>
        private Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.extentsValue = size * 0.5f; }

        public Vector3 size { get { return extentsValue * 2f; } set { extentsValue = value * 0.5f; } }
        public Vector3 min { get { return center - extentsValue; } }
        public Vector3 max { get { return center + extentsValue; } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extentsValue = (max - min) * 0.5f;
            center = min + extentsValue;
        }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
    }

    /// <summary>
    /// Has no tangents, weights or constructor, unlike Unity's Keyframe, so a key is built field by
    /// field.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    // Evaluates linearly between keys (tangents are not kept); clamps before the first and after the last key.
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] keyframes;

        public AnimationCurve() { this.keys = null; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])keyframes.Clone(); }
            set
            {
                keyframes = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return keyframes.Length; } }

        public float Evaluate(float time)
        {
            if (keyframes.Length == 0) return 0f;
            if (time <= keyframes[0].time) return keyframes[0].value;
            for (int i = 1; i < keyframes.Length; i++)
            {
                if (time <= keyframes[i].time)
                {
                    Keyframe k0 = keyframes[i - 1], k1 = keyframes[i];
                    float span = k1.time - k0.time;
                    return span > 0f ? k0.value + (k1.value - k0.value) * (time - k0.time) / span : k1.value;
                }
            }
            return keyframes[keyframes.Length - 1].value;
        }
    }
}
