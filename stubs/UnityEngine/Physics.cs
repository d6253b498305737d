// Stand-in for Unity's physics (Collider, SphereCollider, BoxCollider, Collision, RaycastHit, Physics)
// and Renderer/MeshRenderer: spheres and axis-aligned boxes, ray tests and enter contacts; no forces.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // The local offset placed in the world: moved by the position, scaled by the object's scale.
        internal Vector3 WorldPoint(Vector3 local)
        {
            // The object's rotation is not applied here. In Unity, a collider's center offset
            // turns with the object.
            Vector3 s = transform.lossyScale;
            return transform.position + new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => WorldPoint(center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored, so a box turned 45 degrees keeps its unturned extent. Unity's box
        /// collider turns with the object, and its bounds grow to enclose the turned box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(WorldPoint(center),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 dir = ray.direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled || !HitDistance(c, ray.origin, dir, out float t) || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = ray.origin + dir * t, collider = c, distance = t };
            }
            return hitInfo.collider != null;
        }

        // Distance along the ray to where it enters the shape; a ray starting inside hits nothing.
        private static bool HitDistance(Collider c, Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            if (c is SphereCollider s)
            {
                Vector3 oc = o - s.WorldCenter;
                float r = s.WorldRadius, b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
                if (disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                return t >= 0f;
            }
            Bounds box = c.bounds;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            if (!Slab(o.x, d.x, box.min.x, box.max.x, ref near, ref far)
                || !Slab(o.y, d.y, box.min.y, box.max.y, ref near, ref far)
                || !Slab(o.z, d.z, box.min.z, box.max.z, ref near, ref far)) return false;
            t = near;
            return near >= 0f;
        }

        private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                float r = sa.WorldRadius + sb.WorldRadius;
                return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
            }
            if (b is SphereCollider) (a, b) = (b, a);
            Bounds box = b.bounds;
            if (a is SphereCollider s)
            {
                Vector3 c = s.WorldCenter, min = box.min, max = box.max;
                Vector3 closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
                return (closest - c).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
            }
            Bounds other = a.bounds;
            return other.min.x <= box.max.x && box.min.x <= other.max.x
                && other.min.y <= box.max.y && box.min.y <= other.max.y
                && other.min.z <= box.max.z && box.min.z <= other.max.z;
        }

        // Called by the engine after each fixed step: reports each pair that began to overlap.
        internal static void ProcessContacts()
        {
            var colliders = new List<Collider>();
            foreach (var c in Engine.Live<Collider>())
                if (c.enabled) colliders.Add(c);

            var now = new HashSet<(Collider, Collider)>();
            var started = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!_touching.Contains((a, b))) started.Add((a, b));
                }
            _touching = now;

            foreach (var (a, b) in started)
            {
                // Messages are sent without any Rigidbody, and only when contact begins. Unity
                // needs a Rigidbody on one of the two objects for these messages and also sends
                // Stay and Exit messages.
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.SendMessage(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    Engine.SendMessage(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        // Called by Engine.Reset between runs.
        internal static void ResetState()
        {
            _touching.Clear();
            AI.NavMesh.ClearAreas();
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The box size is simply the object's scale, as if the mesh were a unit cube. Unity
        /// measures the bounds from the mesh itself.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }
}
