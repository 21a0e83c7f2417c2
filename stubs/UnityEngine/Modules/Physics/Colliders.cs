// Stand-in for the Unity engine (UnityEngine): colliders. Each holds its shape (sphere, capsule, box; a mesh collider is its
// mesh's bounds) and answers the physics queries on it: a ray or a swept sphere against the shape, and overlap with a sphere;
// a moving rigidbody's collider is swept in the physics step as the sphere around its shape (Contacts.cs). A character
// controller moves by its own sweeps and, in the physics step, enters and leaves trigger colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags] public enum MeshColliderCookingOptions { None = 0, CookForFasterSimulation = 2, EnableMeshCleaning = 4, WeldColocatedVertices = 8, UseFastMidphase = 16 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public class Collider : Component
    {
        // Every collider made since the player loop was last reset (as Unity's physics scene holds them), which the queries
        // look through; destroyed ones are dropped as the queries come upon them.
        internal static readonly List<Collider> s_All = new List<Collider>();
        public Collider() { s_All.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Bounds LocalBounds => default;
        public Bounds bounds => Bounds.ToWorld(transform, LocalBounds);
        // The sphere around the shape in world space, which the physics step sweeps; an upright shape's segment and radius.
        internal virtual (Vector3 c, float r) Ball() => (transform.TransformPoint(LocalBounds.center), LocalBounds.extents.magnitude * MaxScale);
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { (a, r) = Ball(); b = a; }
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        // A ray against this collider alone (its layer and trigger flag don't matter); a ray starting inside misses it.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return enabled && gameObject.activeInHierarchy && Cast(ray, 0f, maxDistance, out hitInfo);
        }

        // A sphere of the radius (0: a ray) swept along the ray up to maxDistance: the first contact with the shape, with
        // the point on the shape's surface, its normal and the distance swept. A sweep starting in the shape misses it.
        internal bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (ray.direction == Vector3.zero || !Sweep(ray, radius, out float t, out Vector3 n) || t > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(t) - n * radius, normal = n, distance = t, collider = this };
            return true;
        }
        internal virtual bool Sweep(Ray ray, float radius, out float t, out Vector3 normal) { t = 0f; normal = default; return false; }
        // Whether a sphere at p of the radius touches the shape.
        internal virtual bool Overlaps(Vector3 p, float radius) => false;

        // Ray against a sphere in world space; t is the entry distance along the ray (none from inside).
        internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            t = -b - Mathf.Sqrt(Math.Max(disc, 0f));
            return disc >= 0f && cc > 0f && t >= 0f;
        }
        internal float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        // A capsule in world space: the segment a-b swept by the radius r.
        internal static bool RayCapsule(Ray ray, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
        {
            normal = default; t = float.PositiveInfinity;
            if ((ray.origin - ClosestOnSegment(ray.origin, a, b)).sqrMagnitude <= r * r) return false;
            foreach (var end in new[] { a, b })
                if (RaySphere(ray, end, r, out float ts) && ts < t) { t = ts; normal = (ray.GetPoint(ts) - end).normalized; }
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                // The cylinder between the two end centres.
                Vector3 ax = ab / len, oc = ray.origin - a, dp = ray.direction - ax * Vector3.Dot(ray.direction, ax), op = oc - ax * Vector3.Dot(oc, ax);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, op), qc = op.sqrMagnitude - r * r, disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f && qc > 0f)
                {
                    float tc = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float h = Vector3.Dot(ray.GetPoint(tc) - a, ax);
                    if (tc >= 0f && h >= 0f && h <= len && tc < t) { t = tc; normal = (ray.GetPoint(tc) - (a + ax * h)).normalized; }
                }
            }
            return !float.IsPositiveInfinity(t);
        }
        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        // A box given in the collider's own space (centre, size), the sweep's radius added to it in world units.
        internal bool RayBox(Ray ray, Vector3 center, Vector3 size, float radius, out float t, out Vector3 normal)
        {
            normal = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction), sc = transform.lossyScale;
            Vector3 lo = default, hi = default;
            for (int i = 0; i < 3; i++)
            {
                float grow = radius / Math.Max(Math.Abs(sc[i]), 1e-6f);
                lo[i] = center[i] - size[i] * 0.5f - grow; hi[i] = center[i] + size[i] * 0.5f + grow;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < lo[i] || o[i] > hi[i]) { t = 0f; return false; } continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            if (axis < 0 || tmin > tmax || tmin < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = sign / (sc[axis] == 0f ? 1f : sc[axis]);
            normal = (transform.rotation * n).normalized;
            return true;
        }
        internal bool BoxOverlaps(Vector3 center, Vector3 size, Vector3 p, float radius)
        {
            Vector3 local = transform.InverseTransformPoint(p), lo = center - size * 0.5f, hi = center + size * 0.5f;
            var closest = new Vector3(Mathf.Clamp(local.x, lo.x, hi.x), Mathf.Clamp(local.y, lo.y, hi.y), Mathf.Clamp(local.z, lo.z, hi.z));
            return (transform.TransformPoint(closest) - p).sqrMagnitude <= radius * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
        internal override bool Sweep(Ray ray, float radius, out float t, out Vector3 normal) => RayBox(ray, center, size, radius, out t, out normal);
        internal override bool Overlaps(Vector3 p, float radius) => BoxOverlaps(center, size, p, radius);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);

        internal override bool Sweep(Ray ray, float r, out float t, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            bool hit = RaySphere(ray, c, radius * MaxScale + r, out t);
            normal = hit ? (ray.GetPoint(t) - c).normalized : default;
            return hit;
        }
        internal override bool Overlaps(Vector3 p, float r) => (transform.TransformPoint(center) - p).magnitude <= radius * MaxScale + r;
        internal override (Vector3 c, float r) Ball() => (transform.TransformPoint(center), radius * MaxScale);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds
        {
            get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); }
        }
        // The capsule in world space: its segment's ends and radius.
        internal void World(out Vector3 a, out Vector3 b, out float r) => WorldCapsule(this, center, radius, height, direction, out a, out b, out r);
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) => World(out a, out b, out r);
        internal static void WorldCapsule(Collider c, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 sc = c.transform.lossyScale, axis = Vector3.zero;
            axis[direction] = 1f;
            r = radius * Math.Max(Math.Abs(sc[(direction + 1) % 3]), Math.Abs(sc[(direction + 2) % 3]));
            float half = Math.Max(height * Math.Abs(sc[direction]) * 0.5f - r, 0f);
            Vector3 mid = c.transform.TransformPoint(center), ax = c.transform.TransformDirection(axis).normalized;
            a = mid - ax * half; b = mid + ax * half;
        }
        internal override bool Sweep(Ray ray, float radius, out float t, out Vector3 normal)
        {
            World(out var a, out var b, out float r);
            return RayCapsule(ray, a, b, r + radius, out t, out normal);
        }
        internal override bool Overlaps(Vector3 p, float radius)
        {
            World(out var a, out var b, out float r);
            return (ClosestOnSegment(p, a, b) - p).magnitude <= r + radius;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public MeshColliderCookingOptions cookingOptions { get; set; } = MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning | MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : default;

        // The mesh is taken as its bounding box; a collider without a mesh, or with an empty one, has no shape.
        bool HasShape => sharedMesh != null && sharedMesh.bounds.extents != Vector3.zero;
        internal override bool Sweep(Ray ray, float radius, out float t, out Vector3 normal)
        {
            t = 0f; normal = default;
            return HasShape && RayBox(ray, sharedMesh.bounds.center, sharedMesh.bounds.size, radius, out t, out normal);
        }
        internal override bool Overlaps(Vector3 p, float radius) => HasShape && BoxOverlaps(sharedMesh.bounds.center, sharedMesh.bounds.size, p, radius);
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool detectCollisions { get; set; } = true;
        public float skinWidth { get; set; } = 0.08f;
        // Whether the last move touched something below; what the last move touched.
        public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
        public CollisionFlags collisionFlags { get; private set; }
        float m_FallSpeed;
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        // An upright capsule, as the controller's shape is.
        internal override bool Sweep(Ray ray, float r, out float t, out Vector3 normal)
        {
            CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out var b, out float cr);
            return RayCapsule(ray, a, b, cr + r, out t, out normal);
        }
        internal override bool Overlaps(Vector3 p, float r)
        {
            CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out var b, out float cr);
            return (ClosestOnSegment(p, a, b) - p).magnitude <= cr + r;
        }
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) => CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out a, out b, out r);

        // The controller moves by the motion and stops at the enabled solid colliders in its way (not its own object's): the
        // sideways part sweeps its capsule above the step offset (so it climbs what is lower) and slides along what it meets,
        // the upward part its top sphere, the downward part its bottom sphere; it stays the skin width off what it touches.
        // A move only sideways ends by stepping down as far as the step offset onto what is under it (touching below).
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            var solids = new System.Collections.Generic.List<Collider>();
            foreach (var c in Physics.Colliders(Physics.AllLayers))
                if (!c.isTrigger && !c.transform.IsChildOf(transform)) solids.Add(c);
            // Started in a static solid (no rigidbody, not a controller: put there, or the solid came to it), it is first pushed
            // out of it the shortest way along the axes (how far each end sphere is in, swept back from beyond the solid), as
            // Unity's controller recovers from overlaps with static colliders.
            foreach (var c in solids)
            {
                CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out var b, out float r);
                if (!c.Overlaps(a, r) && !c.Overlaps(b, r) || c is CharacterController || c.attachedRigidbody != null) continue;
                float far = c.bounds.size.magnitude + (b - a).magnitude + 2f * r, least = float.MaxValue;
                float In(Vector3 p, Vector3 dir) => c.Cast(new Ray(p + dir * far, -dir), r, far, out var hit) ? far - hit.distance : 0f;
                Vector3 way = Vector3.up;
                foreach (var dir in new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, -Vector3.forward })
                {
                    float d = Math.Max(In(a, dir), In(b, dir));
                    if (d < least) { least = d; way = dir; }
                }
                transform.position += way * (least + skinWidth);
            }
            // Sideways it slides along what stops it, with what is left of the motion.
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            for (int i = 0; i < 3 && side.sqrMagnitude > 1e-10f; i++)
            {
                CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out var b, out float r);
                Vector3 low = a + Vector3.up * Math.Min(stepOffset, (b - a).magnitude);
                float dLow = Sweep(solids, low, r, side, out var nLow), dTop = Sweep(solids, b, r, side, out var nTop);
                float d = Math.Min(dLow, dTop);
                transform.position += side.normalized * d;
                if (d >= side.magnitude) break;
                flags |= CollisionFlags.Sides;
                Vector3 n = dLow <= dTop ? nLow : nTop;
                n = new Vector3(n.x, 0f, n.z).normalized;
                side = side.normalized * (side.magnitude - d);
                side -= n * Vector3.Dot(side, n);
            }
            if (motion.y == 0f && (motion.x != 0f || motion.z != 0f))
            {
                CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out _, out float r);
                float d = Sweep(solids, a, r, Vector3.down * stepOffset, out _);
                if (d < stepOffset) { flags |= CollisionFlags.Below; transform.position += Vector3.down * d; }
            }
            if (motion.y != 0f)
            {
                CapsuleCollider.WorldCapsule(this, center, radius, height, 1, out var a, out var b, out float r);
                Vector3 up = new Vector3(0f, motion.y, 0f);
                float d = Sweep(solids, motion.y > 0f ? b : a, r, up, out _);
                if (d < Math.Abs(motion.y)) flags |= motion.y > 0f ? CollisionFlags.Above : CollisionFlags.Below;
                transform.position += up.normalized * d;
            }
            collisionFlags = flags;
            return flags;
        }
        // How far a sphere at from can go along motion before it comes within the skin width of a solid (swept from a skin
        // width back, so that a solid it already touches stops it), and the normal of the solid's face it meets.
        float Sweep(System.Collections.Generic.List<Collider> solids, Vector3 from, float r, Vector3 motion, out Vector3 normal)
        {
            float len = motion.magnitude, d = len;
            normal = Vector3.zero;
            var ray = new Ray(from - motion.normalized * skinWidth, motion);
            foreach (var c in solids)
                if (c.Cast(ray, r, len + 2f * skinWidth, out var hit) && Math.Max(hit.distance - 2f * skinWidth, 0f) < d)
                {
                    d = Math.Max(hit.distance - 2f * skinWidth, 0f);
                    normal = hit.normal;
                }
            return d;
        }
        // Moves at the speed across, falling under gravity while nothing holds the controller up.
        public bool SimpleMove(Vector3 speed)
        {
            m_FallSpeed = isGrounded ? 0f : m_FallSpeed + Physics.gravity.y * Time.deltaTime;
            Move(new Vector3(speed.x, m_FallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }
}
