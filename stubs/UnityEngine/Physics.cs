// Part of the stand-in for the Unity engine: colliders as boxes and the raycast against them (no physics simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every collider is a box hit by a ray-box test, with no physics simulation. The normal is
    /// taken from the axis along which the hit point lies farthest out relative to the box's
    /// extents.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>World-space box of the collider.</summary>
        public virtual Bounds bounds => BoundsUtil.ToWorld(transform, new Bounds(Vector3.zero, Vector3.one));
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);
        internal bool Live => enabled && !_destroyed && gameObject.activeInHierarchy && gameObject.inScene;

        /// <summary>Hits the collider's box from outside, within maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            if (!Live || b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d), rel = p - b.center, e = b.extents;
            int axis = 0;
            float best = -1;
            for (int i = 0; i < 3; i++)
            {
                float f = e[i] > 0 ? Math.Abs(rel[i]) / e[i] : 1;
                if (f > best) { best = f; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = Math.Sign(rel[axis]);
            hitInfo = new RaycastHit { point = p, distance = d, normal = n, collider = this, textureCoord = TextureCoord(p) };
            return true;
        }

        /// <summary>Position of the point on the local box across its two widest axes (u along the wider).</summary>
        Vector2 TextureCoord(Vector3 worldPoint)
        {
            Bounds lb = LocalBox;
            Vector3 lp = transform.InverseTransformPoint(worldPoint), s = lb.size, mn = lb.min;
            int[] axes = new[] { 0, 1, 2 }.OrderByDescending(i => s[i]).ThenBy(i => i).Take(2).OrderBy(i => i).ToArray();
            float u = s[axes[0]] > 0 ? (lp[axes[0]] - mn[axes[0]]) / s[axes[0]] : 0;
            float v = s[axes[1]] > 0 ? (lp[axes[1]] - mn[axes[1]]) / s[axes[1]] : 0;
            return new Vector2(Mathf.Clamp01(u), Mathf.Clamp01(v));
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            enabled = ((Collider)src).enabled;
            isTrigger = ((Collider)src).isTrigger;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
        public override Bounds bounds => BoundsUtil.ToWorld(transform, LocalBox);
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            center = ((BoxCollider)src).center;
            size = ((BoxCollider)src).size;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        internal static IEnumerable<Collider> LiveColliders() => Engine.Components.OfType<Collider>().Where(c => c.Live);

        /// <summary>All hits of enabled colliders along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            // layerMask is never read, so every live collider is tested, where Unity skips
            // colliders on layers outside the mask.
            foreach (Collider c in LiveColliders().ToArray())
                if (c.Raycast(ray, out RaycastHit h, distance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        /// <summary>The nearest enabled collider hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
