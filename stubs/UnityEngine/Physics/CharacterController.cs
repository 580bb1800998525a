// Stand-in for the Unity engine: CharacterController (an upright capsule collider that Move slides
// over the other colliders), CollisionFlags and ControllerColliderHit.
//
// Move, plainly: the sideways part of the motion is swept with spheres at the capsule's lower part
// (raised by stepOffset), middle and top against solid colliders (not triggers, not the controller's
// own hierarchy), stops at the first wall (flag Sides) and slides once along it. The vertical part
// is swept down from stepOffset above the feet, so the controller stands on (and steps up onto) the
// highest collider under it (flag Below), or up against a ceiling (flag Above); a capsule sunk into
// the ground deeper than stepOffset is first lifted onto it (overlap recovery). Where no collider
// lies anywhere below the controller, the ground is the plane y = 0 (for a controller whose feet are
// at or above it). Box corners count as their faces grown by the capsule radius.
// OnControllerColliderHit is sent for each collider touched.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        const float Skin = 0.001f;

        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        // World centre, radius and half height (at least the radius) of the upright capsule.
        void Capsule(out Vector3 c, out float r, out float half)
        {
            Vector3 s = transform.lossyScale;
            r = Math.Abs(radius) * MaxAbs(s.x, s.z);
            half = Math.Max(height * Math.Abs(s.y) * 0.5f, r);
            c = transform.TransformPoint(center);
        }

        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Capsule(out Vector3 c, out r, out float half);
            a = c + Vector3.down * (half - r); b = c + Vector3.up * (half - r);
        }

        internal override bool Cast(Vector3 o, Vector3 d, float inflate, out float t, out Vector3 normal)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return Shapes.RayCapsule(o, d, a, b, r + inflate, out t, out normal);
        }
        internal override float DistanceTo(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return Math.Max(Shapes.SegmentDistance(p, a, b) - r, 0f);
        }
        internal override Bounds WorldBounds()
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return Shapes.CapsuleBounds(a, b, r);
        }

        bool Solid(Collider other)
        {
            return other != this && !other.isTrigger && !other.transform.IsChildOf(transform);
        }

        bool Sweep(Vector3 origin, Vector3 dir, float r, float distance, out RaycastHit hit)
        {
            return Physics.Nearest(origin, dir, r, distance, Solid, out hit);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!Runs) return CollisionFlags.None;
            var touched = new List<RaycastHit>();
            CollisionFlags flags = CollisionFlags.None;
            Capsule(out Vector3 c, out float r, out float half);
            Vector3 c0 = c;
            float step = Math.Max(stepOffset, 0f);

            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            for (int pass = 0; pass < 2 && side.sqrMagnitude > 1e-12f; pass++)
            {
                float len = side.magnitude;
                Vector3 dir = side / len;
                float top = c.y + half - r, low = Math.Min(c.y - half + r + step, top);
                RaycastHit best = default(RaycastHit);
                bool blocked = false;
                foreach (float y in new[] { low, (low + top) * 0.5f, top })
                    if (Sweep(new Vector3(c.x, y, c.z), dir, r, len + Skin, out RaycastHit h) && (!blocked || h.distance < best.distance))
                    { best = h; blocked = true; }
                if (!blocked) { c += side; break; }
                float moved = Math.Max(best.distance - Skin, 0f);
                c += dir * moved;
                flags |= CollisionFlags.Sides;
                touched.Add(best);
                Vector3 rest = dir * (len - moved), n = new Vector3(best.normal.x, 0f, best.normal.z).normalized;
                side = rest - n * Vector3.Dot(rest, n);
            }

            float dy = motion.y, bottom = c.y - half;
            if (dy > 0f)
            {
                if (Sweep(new Vector3(c.x, c.y + half - r, c.z), Vector3.up, r, dy + Skin, out RaycastHit h))
                {
                    c.y += Math.Max(h.distance - Skin, 0f);
                    flags |= CollisionFlags.Above;
                    touched.Add(h);
                }
                else c.y += dy;
            }
            else
            {
                // Unity's overlap recovery: a capsule sunk into the ground deeper than stepOffset
                // (its height grown about a fixed centre) is first lifted onto it.
                if (Sweep(c, Vector3.down, r, Math.Max(c.y - bottom - r, 0f), out RaycastHit under))
                {
                    float lift = c.y - under.distance - r - bottom;
                    if (lift > step) { c.y += lift; bottom += lift; }
                }
                Vector3 from = new Vector3(c.x, bottom + r + step, c.z);
                if (Sweep(from, Vector3.down, r, step - dy + Skin, out RaycastHit h))
                {
                    c.y += step - (h.distance - Skin);
                    flags |= CollisionFlags.Below;
                    touched.Add(h);
                }
                else if (dy < 0f && bottom >= -Skin && bottom + dy <= 0f && !Sweep(from, Vector3.down, r, float.PositiveInfinity, out _))
                {
                    c.y -= bottom;
                    flags |= CollisionFlags.Below;
                }
                else c.y += dy;
            }

            Vector3 moveBy = c - c0;
            transform.position += moveBy;
            velocity = Time.deltaTime > 0f ? moveBy / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;

            foreach (RaycastHit h in touched)
            {
                var info = new ControllerColliderHit
                {
                    collider = h.collider, point = h.point, moveDirection = motion.normalized,
                };
                foreach (Component mb in gameObject.components.Where(x => x is MonoBehaviour).ToList())
                    Physics.SendSafely(mb, "OnControllerColliderHit", info);
            }
            return flags;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Vector3 point { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }
}
