// Stand-in for the Unity engine: Collider, BoxCollider, SphereCollider and Collision.
// A collider is a box or sphere placed by its transform (position, rotation, lossyScale).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledValue = true;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody>(); } }
        // The world-space box around the shape.
        public Bounds bounds { get { return WorldBounds(); } }

        internal override bool Runs { get { return enabledValue && base.Runs; } }

        // The shape grown by `inflate` (for sphere casts): distance t along the unit direction d to its
        // surface and the surface normal there. A ray that starts inside the shape does not hit it, as in Unity.
        internal virtual bool Cast(Vector3 o, Vector3 d, float inflate, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero; return false;
        }
        // Distance from a point to the shape, 0 inside.
        internal virtual float DistanceTo(Vector3 p) { return float.PositiveInfinity; }
        /// <summary>
        /// The bounds property returns this even for a disabled collider. Unity gives an empty box
        /// when the collider is disabled or its object is inactive.
        /// </summary>
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        Vector3 HalfSize(float inflate)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return new Vector3(Math.Abs(s.x) + inflate, Math.Abs(s.y) + inflate, Math.Abs(s.z) + inflate);
        }

        internal override bool Cast(Vector3 o, Vector3 d, float inflate, out float t, out Vector3 normal)
        {
            Quaternion rot = transform.rotation, inv = Quaternion.Inverse(rot);
            Vector3 lo = inv * (o - transform.TransformPoint(center)), ld = inv * d, h = HalfSize(inflate);
            t = 0f; normal = Vector3.zero;
            if (Math.Abs(lo.x) < h.x && Math.Abs(lo.y) < h.y && Math.Abs(lo.z) < h.z) return false;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(lo, i), di = Get(ld, i), hi = Get(h, i);
                if (Math.Abs(di) < 1e-9f) { if (oi < -hi || oi > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            float sign = Get(ld, axis) > 0f ? -1f : 1f;
            normal = rot * new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            t = tMin;
            return true;
        }

        internal override float DistanceTo(Vector3 p)
        {
            Vector3 lp = Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center)), h = HalfSize(0f);
            Vector3 q = new Vector3(Math.Max(Math.Abs(lp.x) - h.x, 0f), Math.Max(Math.Abs(lp.y) - h.y, 0f), Math.Max(Math.Abs(lp.z) - h.z, 0f));
            return q.magnitude;
        }

        internal override Bounds WorldBounds()
        {
            Quaternion rot = transform.rotation;
            Vector3 h = HalfSize(0f), x = rot * new Vector3(h.x, 0f, 0f), y = rot * new Vector3(0f, h.y, 0f), z = rot * new Vector3(0f, 0f, h.z);
            Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(transform.TransformPoint(center), e * 2f);
        }

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return Math.Abs(radius) * Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z));
        }

        internal override bool Cast(Vector3 o, Vector3 d, float inflate, out float t, out Vector3 normal)
        {
            return Shapes.RaySphere(o, d, transform.TransformPoint(center), WorldRadius() + inflate, out t, out normal);
        }
        internal override float DistanceTo(Vector3 p) { return Math.Max((p - transform.TransformPoint(center)).magnitude - WorldRadius(), 0f); }
        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius())); }
    }

    // Collision data for OnCollision* messages (the stand-in does not send them: no dynamics, so it
    // holds nothing).
    public class Collision { }

    // Ray tests against spheres and capsules, in world space.
    internal static class Shapes
    {
        public static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc < 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            normal = r > 0f ? (o + d * t - c) / r : -d;
            return true;
        }

        public static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity; normal = Vector3.zero;
            if (SegmentDistance(o, a, b) < r) return false;
            bool hit = false;
            foreach (Vector3 end in new[] { a, b })
                if (RaySphere(o, d, end, r, out float ts, out Vector3 ns) && ts < t) { t = ts; normal = ns; hit = true; }
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 axis = ab / len, m = o - a;
                float md = Vector3.Dot(m, axis), dd = Vector3.Dot(d, axis);
                Vector3 mp = m - axis * md, dp = d - axis * dd;
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(mp, dp), qc = Vector3.Dot(mp, mp) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa), s = md + tc * dd;
                    if (tc >= 0f && s >= 0f && s <= len && tc < t)
                    {
                        t = tc; hit = true;
                        Vector3 p = o + d * tc;
                        normal = (p - (a + axis * s)).normalized;
                    }
                }
            }
            if (!hit) t = 0f;
            return hit;
        }

        public static float SegmentDistance(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l2 = ab.sqrMagnitude;
            float s = l2 > 1e-12f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2) : 0f;
            return (p - (a + ab * s)).magnitude;
        }

        public static Bounds CapsuleBounds(Vector3 a, Vector3 b, float r)
        {
            var box = new Bounds(a, Vector3.one * (2f * r));
            box.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return box;
        }
    }
}
