// Stand-in for the Unity engine (UnityEngine): Physics scene queries. Rays, sphere casts and overlaps test the enabled
// colliders of the loaded scenes' active objects on the layers of the mask (triggers too while queriesHitTriggers, as
// Unity's default has it); a cast starting inside a collider does not hit it. Gravity is read by the rigidbodies' step,
// whose contacts (Contacts.cs) skip the pairs of colliders IgnoreCollision is given.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        // The hit rigidbody's transform, or the collider's if it has none.
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // The colliders a query on layerMask sees: enabled, on a live active object of a loaded scene, on a layer of the mask.
        internal static IEnumerable<Collider> Colliders(int layerMask)
        {
            var all = Collider.s_All;
            all.RemoveAll(c => c.m_Destroyed);
            for (int i = 0; i < all.Count; i++)
            {
                var col = all[i];
                var go = col.gameObject;
                if ((layerMask & (1 << go.layer)) == 0 || !col.enabled || (!queriesHitTriggers && col.isTrigger) || !go.activeInHierarchy || !go.InScene) continue;
                yield return col;
            }
        }

        // Every hit of a sphere of the radius (0: a ray) swept along the ray, nearest first.
        static List<RaycastHit> Hits(Ray ray, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
                if (c.Cast(ray, radius, maxDistance, out var hit)) hits.Add(hit);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
        static bool Nearest(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            var hits = Hits(ray, radius, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Nearest(ray, 0f, maxDistance, layerMask, out _);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Nearest(ray, 0f, maxDistance, layerMask, out hitInfo);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Hits(ray, 0f, maxDistance, layerMask).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Nearest(new Ray(start, end - start), 0f, (end - start).magnitude, layerMask, out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Nearest(ray, radius, maxDistance, layerMask, out _);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Nearest(ray, radius, maxDistance, layerMask, out hitInfo);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Nearest(new Ray(origin, direction), radius, maxDistance, layerMask, out hitInfo);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Hits(ray, radius, maxDistance, layerMask).ToArray();
        // Fills results with the hits that fit (in no particular order in Unity; here nearest first) and returns their number.
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Hits(ray, radius, maxDistance, layerMask);
            int n = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => Colliders(layerMask).Any(c => c.Overlaps(position, radius));
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) => Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();

        // The two colliders no longer meet in the physics step (Contacts.cs); transforms are read as they stand.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) => Contacts.Ignore(collider1, collider2, ignore);
        public static void SyncTransforms() { }
    }
}
