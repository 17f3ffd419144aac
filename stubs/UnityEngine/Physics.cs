// Stand-in for Unity's physics, plain: sphere, box and capsule colliders sized by their fields
// and the transform's scale; a Rigidbody moves by its velocity, forces and gravity, rests on the
// ground (colliders tagged Field) with friction; queries test the active colliders on the layer
// mask; OnCollisionEnter goes to both objects when two colliders start to touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Queries and the fixed step share one path: the enabled active colliders are filtered, each
    /// is turned into a world-space Shape, and that Shape answers the distance, overlap and ray
    /// tests. Step first moves each non-kinematic body and sets it on any ground it stands over. It
    /// then compares every pair of colliders and keeps the touching pairs in a set, so
    /// OnCollisionEnter goes out only for pairs that were not touching at the previous step.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Nothing here reads angularVelocity or freezeRotation, so bodies never turn, whereas
        /// Unity rotates a body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public bool freezeRotation { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Force and Acceleration change the velocity at once, using Time.deltaTime, while Unity
        /// gathers forces and applies them over the fixed timestep at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.deltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Shape World();
        public Bounds bounds { get { var s = World(); return new Bounds(s.Center, s.Extents * 2f); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape World()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(center);
            return new Shape { a = c, b = c, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Shape World()
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float half = Math.Max(0, height * 0.5f - radius);
            return new Shape { a = transform.TransformPoint(center - Vector3.up * half), b = transform.TransformPoint(center + Vector3.up * half), r = r };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Shape World()
        {
            var rot = transform.rotation;
            return new Shape
            {
                box = true,
                a = transform.TransformPoint(center),
                axes = new[] { rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward },
                half = Vector3.Scale(size * 0.5f, transform.lossyScale),
            };
        }
    }

    /// <summary>A sphere or capsule (segment a-b grown by r) or an oriented box.</summary>
    internal struct Shape
    {
        public bool box;
        public Vector3 a, b;
        public float r;
        public Vector3[] axes;
        public Vector3 half;

        public Vector3 Center => box ? a : (a + b) * 0.5f;
        float H(int i) => i == 0 ? Math.Abs(half.x) : i == 1 ? Math.Abs(half.y) : Math.Abs(half.z);
        public Vector3 Extents
        {
            get
            {
                if (!box) { var d = b - a; return new Vector3(Math.Abs(d.x) / 2 + r, Math.Abs(d.y) / 2 + r, Math.Abs(d.z) / 2 + r); }
                var e = Vector3.zero;
                for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(axes[i].x), Math.Abs(axes[i].y), Math.Abs(axes[i].z)) * H(i);
                return e;
            }
        }

        public static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len < 1e-9f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
            return a + ab * t;
        }

        /// <summary>Distance from p to the shape's surface, 0 inside.</summary>
        public float Distance(Vector3 p)
        {
            if (!box) return Math.Max(0, (p - OnSegment(p, a, b)).magnitude - r);
            var d = p - a;
            var outside = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float proj = Vector3.Dot(d, axes[i]);
                float excess = Math.Max(0, Math.Abs(proj) - H(i));
                outside += axes[i] * excess;
            }
            return outside.magnitude;
        }

        public bool Overlaps(Shape o, float slop)
        {
            if (box && o.box) return BoxesOverlap(this, o, slop);
            if (box) return o.Overlaps(this, slop);
            int n = (a - b).sqrMagnitude < 1e-9f ? 1 : 9;
            for (int i = 0; i < n; i++)
            {
                var p = n == 1 ? a : Vector3.Lerp(a, b, i / (float)(n - 1));
                if (o.Distance(p) <= r + slop) return true;
            }
            return false;
        }

        static bool BoxesOverlap(Shape x, Shape y, float slop)
        {
            var t = y.a - x.a;
            var axesToTest = new List<Vector3>(x.axes.Concat(y.axes));
            foreach (var u in x.axes) foreach (var v in y.axes) { var c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-6f) axesToTest.Add(c.normalized); }
            foreach (var axis in axesToTest)
            {
                float rx = 0, ry = 0;
                for (int i = 0; i < 3; i++) { rx += Math.Abs(Vector3.Dot(x.axes[i], axis)) * x.H(i); ry += Math.Abs(Vector3.Dot(y.axes[i], axis)) * y.H(i); }
                if (Math.Abs(Vector3.Dot(t, axis)) > rx + ry + slop) return false;
            }
            return true;
        }

        /// <summary>Distance along the ray to the shape grown by extra, or -1.</summary>
        public float Cast(Ray ray, float extra)
        {
            if (box)
            {
                float tmin = 0, tmax = float.MaxValue;
                var d = ray.origin - a;
                for (int i = 0; i < 3; i++)
                {
                    float e = Vector3.Dot(d, axes[i]), f = Vector3.Dot(ray.direction, axes[i]), h = H(i) + extra;
                    if (Math.Abs(f) < 1e-9f) { if (Math.Abs(e) > h) return -1; continue; }
                    float t1 = (-h - e) / f, t2 = (h - e) / f;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return -1;
                }
                return tmin;
            }
            float best = -1;
            int n = (a - b).sqrMagnitude < 1e-9f ? 1 : 9;
            for (int i = 0; i < n; i++)
            {
                var c = n == 1 ? a : Vector3.Lerp(a, b, i / (float)(n - 1));
                var oc = ray.origin - c;
                float rr = r + extra, bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - rr * rr;
                float disc = bq * bq - cq;
                if (disc < 0) continue;
                float t = -bq - (float)Math.Sqrt(disc);
                if (t < 0) t = cq <= 0 ? 0 : -1;
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }

        public float Bottom => box ? a.y - Extents.y : Math.Min(a.y, b.y) - r;
        public float Top => box ? a.y + Extents.y : Math.Max(a.y, b.y) + r;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;
        const float Friction = 0.6f;
        const float ContactSlop = 0.01f;
        internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Engine.Active<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        /// <summary>
        /// A ray that starts inside a collider reports that collider at distance 0 here, whereas
        /// Unity's Raycast does not detect colliders that contain the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray, 0, out hitInfo, maxDistance, DefaultRaycastLayers, false);

        /// <summary>
        /// The hit point is the centre of the moving sphere at the hit distance, not the contact
        /// point on the collider's surface as in Unity, and boxes are grown by the radius with
        /// square corners.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, true);

        static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int mask, bool skipStartInside)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Colliders(mask, QueryTriggerInteraction.UseGlobal))
            {
                var s = c.World();
                float t = s.Cast(ray, radius);
                if (t < 0 || t > maxDistance || (skipStartInside && t == 0) || t >= best) continue;
                best = t;
                hit = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Overlapping(new Shape { a = position, b = position, r = radius }, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Overlapping(new Shape { a = position, b = position, r = radius }, layerMask, queryTriggerInteraction).Any();

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Overlapping(new Shape { a = start, b = end, r = radius }, layerMask, queryTriggerInteraction).Any();

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask, QueryTriggerInteraction queryTriggerInteraction) =>
            Overlapping(new Shape { box = true, a = center, half = halfExtents, axes = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward } },
                layermask, queryTriggerInteraction).Any();

        static IEnumerable<Collider> Overlapping(Shape s, int mask, QueryTriggerInteraction q) =>
            Colliders(mask, q).Where(c => c.World().Overlaps(s, 0)).ToList();

        /// <summary>One fixed step: move the bodies, rest them on the ground, report new contacts.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            var all = Engine.Active<Collider>().Where(c => c.enabled).ToList();
            // Only colliders tagged Field hold bodies up, and bodies pass through every other
            // collider, whereas Unity keeps any two non-trigger colliders from passing through
            // each other.
            var ground = all.Where(c => c.tag == "Field" && !c.isTrigger).Select(c => c.World()).ToList();
            foreach (var rb in Engine.Active<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                var v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                rb.position += v * dt;
                var own = rb.gameObject.GetComponentsInChildrenAll().Where(c => c.enabled && !c.isTrigger).Select(c => c.World()).ToList();
                if (own.Count > 0)
                {
                    float bottom = own.Min(s => s.Bottom);
                    var p = rb.position;
                    foreach (var g in ground)
                    {
                        var e = g.Extents;
                        bool over = Math.Abs(p.x - g.a.x) <= e.x && Math.Abs(p.z - g.a.z) <= e.z;
                        if (!over || bottom > g.Top + ContactSlop || bottom < g.Top - 1f) continue;
                        rb.position += Vector3.up * (g.Top - bottom);
                        if (v.y < 0) v.y = 0;
                        var flat = new Vector3(v.x, 0, v.z);
                        float speed = flat.magnitude, slow = Friction * -gravity.y * dt;
                        v = speed <= slow ? new Vector3(0, v.y, 0) : flat * ((speed - slow) / speed) + Vector3.up * v.y;
                        break;
                    }
                }
                rb.velocity = v;
            }
            // Only OnCollisionEnter is sent. Unlike Unity, there are no OnCollisionStay,
            // OnCollisionExit or trigger messages, because triggers are left out of the pairs.
            var now = new HashSet<(int, int)>();
            var shapes = all.Where(c => !c.isTrigger).Select(c => (c, s: c.World(), body: c.attachedRigidbody)).ToList();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    var x = shapes[i]; var y = shapes[j];
                    bool dynamicX = x.body != null && !x.body.isKinematic, dynamicY = y.body != null && !y.body.isKinematic;
                    if (!dynamicX && !dynamicY) continue;
                    if (x.body != null && x.body == y.body) continue;
                    if (!x.s.Overlaps(y.s, ContactSlop)) continue;
                    var key = (Math.Min(x.c.GetInstanceID(), y.c.GetInstanceID()), Math.Max(x.c.GetInstanceID(), y.c.GetInstanceID()));
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    Notify(x.c, y.c);
                    Notify(y.c, x.c);
                }
            touching = now;
        }

        static void Notify(Collider self, Collider other)
        {
            var collision = new Collision { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (go.activeInHierarchy && mb.enabled) Engine.Send(mb, "OnCollisionEnter", collision);
        }
    }

    internal static class ColliderSearch
    {
        internal static IEnumerable<Collider> GetComponentsInChildrenAll(this GameObject go)
        {
            foreach (var c in go.GetComponents<Collider>()) yield return c;
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && child.GetComponent<Rigidbody>() == null)
                    foreach (var c in child.gameObject.GetComponentsInChildrenAll()) yield return c;
        }
    }
}
