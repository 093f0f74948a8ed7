// Stand-in for Unity's UnityEngine.Collider, BoxCollider and SphereCollider: world bounds for EngineLoop's trigger pass; no forces (headless, for this game's scripts).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Overlap is judged from axis-aligned world bounds, so rotated boxes and spheres count as
    /// touching wherever their bounding boxes do, unlike Unity, which tests the actual shapes.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World axis-aligned bounds; a bare Collider has no shape and touches nothing.
        internal virtual bool GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 h = size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = transform.TransformPoint(center + corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override bool GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            min = c - new Vector3(r, r, r);
            max = c + new Vector3(r, r, r);
            return true;
        }
    }
}
