// Stand-in for the Unity engine (UnityEngine): colliders. Shapes are held; bounds and Collider.Raycast are computed from the shape and its transform.
using System;

namespace UnityEngine
{
    [Flags] public enum MeshColliderCookingOptions { None = 0, CookForFasterSimulation = 2, EnableMeshCleaning = 4, WeldColocatedVertices = 8, UseFastMidphase = 16 }
    public enum CollisionFlags { None = 0 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Bounds LocalBounds => default;
        public Bounds bounds => Bounds.ToWorld(transform, LocalBounds);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out float t, out Vector3 n) || t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
            return true;
        }

        internal virtual bool Intersect(Ray ray, out float t, out Vector3 normal) { t = 0f; normal = default; return false; }

        // Ray against a sphere in world space; t is the entry distance along the ray.
        internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            t = -b - Mathf.Sqrt(Math.Max(disc, 0f));
            return disc >= 0f && cc > 0f && t >= 0f;
        }
        internal float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            normal = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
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
            Vector3 n = Vector3.zero, sc = transform.lossyScale;
            n[axis] = sign / (sc[axis] == 0f ? 1f : sc[axis]);
            normal = (transform.rotation * n).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            bool hit = RaySphere(ray, c, radius * MaxScale, out t);
            normal = hit ? (ray.GetPoint(t) - c).normalized : default;
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        Vector3 Axis { get { var a = Vector3.zero; a[direction] = 1f; return a; } }
        internal override Bounds LocalBounds
        {
            get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); }
        }

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            normal = default; t = float.PositiveInfinity;
            Vector3 sc = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(sc[(direction + 1) % 3]), Math.Abs(sc[(direction + 2) % 3]));
            float half = Math.Max(height * Math.Abs(sc[direction]) * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center), ax = transform.TransformDirection(Axis).normalized;
            Vector3 a = c - ax * half, b = c + ax * half;
            foreach (var end in new[] { a, b })
                if (RaySphere(ray, end, r, out float ts) && ts < t) { t = ts; normal = (ray.GetPoint(ts) - end).normalized; }
            // Cylinder body between the two end centres.
            Vector3 oc = ray.origin - a, dp = ray.direction - ax * Vector3.Dot(ray.direction, ax), op = oc - ax * Vector3.Dot(oc, ax);
            float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, op), qc = op.sqrMagnitude - r * r, disc = qb * qb - 4f * qa * qc;
            if (qa > 1e-12f && disc >= 0f && qc > 0f)
            {
                float tc = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                float h = Vector3.Dot(ray.GetPoint(tc) - a, ax);
                if (tc >= 0f && h >= 0f && h <= half * 2f && tc < t) { t = tc; normal = (ray.GetPoint(tc) - (a + ax * h)).normalized; }
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public MeshColliderCookingOptions cookingOptions { get; set; } = MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning | MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : default;

        internal override bool Intersect(Ray ray, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity; normal = default;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            for (int i = 0; i < v.Length; i++) v[i] = transform.TransformPoint(v[i]);
            int[] tris = sharedMesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 p0 = v[tris[i]], e1 = v[tris[i + 1]] - p0, e2 = v[tris[i + 2]] - p0;
                Vector3 pv = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, pv);
                if (det < 1e-12f) continue; // back faces are not hit, as in Unity
                Vector3 tv = ray.origin - p0;
                float u = Vector3.Dot(tv, pv) / det;
                if (u < 0f || u > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float w = Vector3.Dot(ray.direction, qv) / det;
                if (w < 0f || u + w > 1f) continue;
                float tt = Vector3.Dot(e2, qv) / det;
                if (tt >= 0f && tt < t) { t = tt; normal = Vector3.Cross(e1, e2).normalized; }
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded => false;
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        // No geometry exists to collide with, so the whole motion is carried out and nothing is touched.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }
}
