// Stand-in for the Unity engine: Physics queries (Raycast, Linecast, SphereCast,
// OverlapSphere) against the enabled colliders of active objects, RaycastHit, and the trigger
// messages (OnTriggerEnter/Stay/Exit) that Simulate sends once per fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
        // The transform of the rigidbody hit, else of the collider, as in Unity.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(origin, direction, 0f, maxDistance, Filter(layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(start, end - start, 0f, (end - start).magnitude, Filter(layerMask, queryTriggerInteraction), out _);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(origin, direction, Math.Max(radius, 0f), maxDistance, Filter(layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Func<Collider, bool> accept = Filter(layerMask, queryTriggerInteraction);
            return Colliders().Where(c => accept(c) && c.DistanceTo(position) <= radius).ToArray();
        }

        // The enabled colliders on active scene objects.
        internal static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject go in GameLoop.SceneObjects())
                foreach (Component c in go.components)
                    if (c is Collider col && col.Runs) yield return col;
        }

        static Func<Collider, bool> Filter(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger);
        }

        // The hits of a ray (radius 0) or a sphere swept along direction, nearest first.
        static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float radius, float maxDistance, Func<Collider, bool> accept)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-20f || maxDistance < 0f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders().ToList())
            {
                if (!accept(c) || !c.Cast(origin, d, radius, out float t, out Vector3 n) || t > maxDistance) continue;
                hits.Add(new RaycastHit { m_Collider = c, distance = t, normal = n, point = origin + d * t - n * radius });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool Nearest(Vector3 origin, Vector3 direction, float radius, float maxDistance, Func<Collider, bool> accept, out RaycastHit hit)
        {
            List<RaycastHit> hits = Hits(origin, direction, radius, maxDistance, accept);
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // A message to a component; an exception is logged and kept in GameLoop.Errors, as the engine does.
        internal static void SendSafely(Component c, string message, object arg)
        {
            try { Messages.Send(c, message, arg); }
            catch (Exception e) { GameLoop.Errors.Add(e); Debug.LogException(e); }
        }

        // Trigger pairs that overlapped at the last step.
        static readonly Dictionary<(Collider, Collider), bool> overlapping = new Dictionary<(Collider, Collider), bool>();

        // Whether the collider moves as a body for trigger purposes: it has a Rigidbody (on its object
        // or a parent) or it is a CharacterController.
        static bool Moves(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        // Called by the player loop after each FixedUpdate: a collider that moves overlapping (by
        // bounds) an enabled trigger collider gives OnTriggerEnter, then OnTriggerStay each step, then
        // OnTriggerExit when they part or one side is disabled, deactivated or destroyed. Both objects
        // get the message, with the other collider; the MonoBehaviours get it even when disabled, as in
        // Unity, and so does the object of a Rigidbody on a parent.
        internal static void Simulate()
        {
            List<Collider> all = Colliders().ToList();
            List<Collider> movers = all.Where(Moves).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                Bounds tb = trigger.bounds;
                foreach (Collider m in movers)
                {
                    if (m == trigger || m.gameObject == trigger.gameObject) continue;
                    Rigidbody rb = m.attachedRigidbody;
                    if (rb != null && rb == trigger.attachedRigidbody) continue;
                    if (!tb.Intersects(m.bounds)) continue;
                    now.Add(Key(trigger, m));
                }
            }

            var gone = overlapping.Keys.Where(k => !now.Contains(k)).ToList();
            foreach (var pair in gone)
            {
                overlapping.Remove(pair);
                Send(pair, "OnTriggerExit");
            }
            foreach (var pair in now)
            {
                bool stay = overlapping.ContainsKey(pair);
                overlapping[pair] = true;
                Send(pair, stay ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        static void Send((Collider, Collider) pair, string message)
        {
            SendTo(pair.Item1, pair.Item2, message);
            SendTo(pair.Item2, pair.Item1, message);
        }

        // Sends the message to the objects of `self` (its own and its Rigidbody's) with `other`.
        static void SendTo(Collider self, Collider other, string message)
        {
            GameObject go = self.gameObject;
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            var targets = new List<GameObject> { go };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) targets.Add(rb.gameObject);
            foreach (GameObject target in targets)
                foreach (Component c in target.components.ToList())
                    if (c is MonoBehaviour && !c.destroyed && target.activeInHierarchy) SendSafely(c, message, other);
        }
    }
}
