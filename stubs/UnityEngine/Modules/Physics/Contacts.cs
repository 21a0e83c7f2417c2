// Stand-in for the Unity engine (UnityEngine): the physics step's contacts. Each fixed step a moving non-kinematic rigidbody
// that detects collisions sweeps each of its solid colliders (as the sphere around it; a sphere collider is its own) along its
// step against the enabled solid colliders of the loaded scenes' active objects, with the colliders' own casts: at the first
// hit it stops a hair off the surface and loses the part of its velocity into it (no bounce, friction or impulses; the other
// side, a body too, isn't moved); a collider it starts in doesn't stop it. After the step OnCollisionEnter goes to the body's
// object and to the other collider's object (or its rigidbody's), OnCollisionStay while the two keep touching (no handler of
// the game's needs OnCollisionExit). A rigidbody's or a character controller's solid collider that comes to overlap a trigger
// collider sends OnTriggerEnter to both sides (each collider's object and its rigidbody's), OnTriggerStay while it does,
// OnTriggerExit when it no longer does. Pairs given to Physics.IgnoreCollision never meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Contacts
    {
        // How far off a surface a body stops, so that its next sweep starts outside the surface.
        const float Skin = 0.01f;

        static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();
        // The step's solid colliders with the spheres around them (gathered when a sweep first needs them, each moved body's
        // worked out again), its triggers and character controllers.
        static readonly List<Collider> s_Solids = new List<Collider>(), s_Triggers = new List<Collider>();
        static readonly List<(Vector3 c, float r)> s_Balls = new List<(Vector3, float)>();
        static readonly Dictionary<Collider, int> s_Index = new Dictionary<Collider, int>();
        static readonly List<Collider> s_Controllers = new List<Collider>();
        static bool s_Gathered;
        // The bodies' colliders touching others (own, other) in the last step and in this one; the hits of this step with the
        // body's velocity before it; the colliders inside triggers (mover, trigger) in the last step.
        static Dictionary<(Collider, Collider), Rigidbody> s_Touching = new Dictionary<(Collider, Collider), Rigidbody>(), s_Touched = new Dictionary<(Collider, Collider), Rigidbody>();
        static readonly List<(Rigidbody body, Collider own, RaycastHit hit, Vector3 v)> s_Hits = new List<(Rigidbody, Collider, RaycastHit, Vector3)>();
        static HashSet<(Collider, Collider)> s_Inside = new HashSet<(Collider, Collider)>(), s_WasInside = new HashSet<(Collider, Collider)>();
        // The colliders of the bodies that moved this step.
        static readonly List<Collider> s_Movers = new List<Collider>();

        internal static void Ignore(Collider a, Collider b, bool ignore)
        {
            if (ignore) { s_Ignored.Add((a, b)); s_Ignored.Add((b, a)); }
            else { s_Ignored.Remove((a, b)); s_Ignored.Remove((b, a)); }
        }
        static bool Ignored(Collider a, Collider b) => s_Ignored.Count > 0 && s_Ignored.Contains((a, b));

        internal static void Reset()
        {
            s_Ignored.Clear(); s_Touching.Clear(); s_Touched.Clear(); s_Inside.Clear(); s_WasInside.Clear();
        }

        // The step begins: the triggers and character controllers among the enabled colliders of the loaded scenes' active
        // objects (the solids are gathered when a body first sweeps).
        internal static void Begin()
        {
            s_Solids.Clear(); s_Balls.Clear(); s_Index.Clear(); s_Triggers.Clear(); s_Controllers.Clear(); s_Hits.Clear(); s_Movers.Clear();
            s_Gathered = false;
            foreach (var c in Collider.s_All)
                if ((c.isTrigger || c is CharacterController) && Live(c) && c.gameObject.InScene) (c.isTrigger ? s_Triggers : s_Controllers).Add(c);
            (s_Touched, s_Touching) = (s_Touching, s_Touched);
            s_Touching.Clear();
        }
        static void GatherSolids()
        {
            s_Gathered = true;
            Collider.s_All.RemoveAll(c => c.m_Destroyed);
            foreach (var c in Collider.s_All)
                if (!c.isTrigger && Live(c) && c.gameObject.InScene) { s_Index[c] = s_Balls.Count; s_Solids.Add(c); s_Balls.Add(c.Ball()); }
        }

        // The body's solid colliders (its own and its children's that have no rigidbody of their own).
        static List<Collider> Own(Rigidbody body)
        {
            var own = new List<Collider>();
            foreach (var c in body.GetComponentsInChildren<Collider>())
                if (c.enabled && !c.isTrigger && c.attachedRigidbody == body) own.Add(c);
            return own;
        }

        // Moves the body by its step, stopping at the first solid its colliders meet.
        internal static void Move(Rigidbody body, Vector3 move)
        {
            var own = body.detectCollisions && move != Vector3.zero ? Own(body) : null;
            if (own == null || own.Count == 0) { body.transform.position += move; return; }
            if (!s_Gathered) GatherSolids();
            float len = move.magnitude, best = len;
            Collider hitOwn = null;
            var hit = default(RaycastHit);
            foreach (var c in own)
            {
                var (p, r) = c.Ball();
                var ray = new Ray(p, move);
                for (int i = 0; i < s_Solids.Count; i++)
                {
                    var other = s_Solids[i];
                    if (own.Contains(other) || !Near(p, move, best, s_Balls[i], r) || Ignored(c, other)) continue;
                    if (other.Cast(ray, r, best, out var h) && h.distance < best) { best = h.distance; hit = h; hitOwn = c; }
                }
            }
            s_Movers.AddRange(own);
            body.transform.position += hitOwn == null ? move : move / len * Math.Max(best - Skin, 0f);
            foreach (var c in own) if (s_Index.TryGetValue(c, out int i)) s_Balls[i] = c.Ball();
            if (hitOwn == null) return;
            Vector3 v = body.velocity;
            float into = Vector3.Dot(v, hit.normal);
            if (into < 0f) body.velocity = v - hit.normal * into;
            s_Hits.Add((body, hitOwn, hit, v));
        }
        // Whether a sphere of radius r swept from p along move for len comes near the ball.
        static bool Near(Vector3 p, Vector3 move, float len, (Vector3 c, float r) ball, float r)
        {
            Vector3 dir = move.normalized, to = ball.c - p;
            float along = Mathf.Clamp(Vector3.Dot(to, dir), 0f, len);
            return (to - dir * along).sqrMagnitude <= (ball.r + r) * (ball.r + r);
        }

        // The step ends: the collision messages of the step's hits and of the pairs still touching, then the triggers'.
        internal static void End()
        {
            foreach (var (body, own, hit, v) in s_Hits)
            {
                var key = (own, hit.collider);
                if (s_Touching.ContainsKey(key)) continue;
                s_Touching[key] = body;
                Collide(s_Touched.ContainsKey(key) ? "OnCollisionStay" : "OnCollisionEnter", body, own, hit.collider, hit.point, hit.normal, v);
            }
            // A body resting against what it met (its step not into it) touches it still while they lie within two skins.
            foreach (var pair in s_Touched)
            {
                var (own, other) = pair.Key;
                var body = pair.Value;
                if (s_Touching.ContainsKey(pair.Key) || !Live(own) || !Live(other) || body.m_Destroyed || body.isKinematic) continue;
                var (p, r) = own.Ball();
                if (!other.Overlaps(p, r + 2f * Skin)) continue;
                s_Touching[pair.Key] = body;
                var point = other.ClosestPointOnBounds(p);
                Collide("OnCollisionStay", body, own, other, point, (p - point).normalized, body.velocity);
            }
            if (s_Triggers.Count > 0 || s_WasInside.Count > 0) Triggers();
        }
        static bool Live(Collider c) => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy;

        // Each side gets its collision: the body's object, then the other collider's rigidbody's object or its own.
        static void Collide(string message, Rigidbody body, Collider own, Collider other, Vector3 point, Vector3 normal, Vector3 v)
        {
            var otherBody = other.attachedRigidbody;
            Vector3 vOther = otherBody != null ? otherBody.velocity : Vector3.zero;
            body.gameObject.SendMessage(message, new Collision(other, otherBody, vOther - v, point, normal, own), SendMessageOptions.DontRequireReceiver);
            var to = otherBody != null ? otherBody.gameObject : other.gameObject;
            if (!to.m_Destroyed) to.SendMessage(message, new Collision(own, body, v - vOther, point, -normal, other), SendMessageOptions.DontRequireReceiver);
        }

        // The movers (the colliders of the bodies that moved, every character controller) against the triggers; a pair whose
        // mover stood still keeps its state.
        static void Triggers()
        {
            (s_WasInside, s_Inside) = (s_Inside, s_WasInside);
            s_Inside.Clear();
            s_Movers.AddRange(s_Controllers);
            var triggerBodies = s_Triggers.ConvertAll(t => t.attachedRigidbody);
            foreach (var mover in s_Movers)
            {
                var body = mover.attachedRigidbody;
                var ball = mover.Ball();
                for (int i = 0; i < s_Triggers.Count; i++)
                    if ((triggerBodies[i] == null || triggerBodies[i] != body) && !Ignored(mover, s_Triggers[i]) && Inside(mover, ball, s_Triggers[i]))
                        s_Inside.Add((mover, s_Triggers[i]));
            }
            foreach (var pair in s_WasInside)
                if (!s_Movers.Contains(pair.Item1) && Live(pair.Item1) && Live(pair.Item2)) s_Inside.Add(pair);
            foreach (var pair in s_Inside) Trigger(s_WasInside.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item1, pair.Item2);
            foreach (var pair in s_WasInside)
                if (!s_Inside.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) Trigger("OnTriggerExit", pair.Item1, pair.Item2);
        }
        // Whether the mover's shape (a capsule by three spheres along it, anything else by its sphere) overlaps the trigger.
        static bool Inside(Collider mover, (Vector3 c, float r) ball, Collider trigger)
        {
            if (!trigger.Overlaps(ball.c, ball.r)) return false;
            if (!(mover is CharacterController) && !(mover is CapsuleCollider)) return true;
            mover.Segment(out var a, out var b, out float cr);
            return trigger.Overlaps(a, cr) || trigger.Overlaps(b, cr) || trigger.Overlaps((a + b) * 0.5f, cr);
        }
        // Each collider's object (and its rigidbody's, if another) hears of the other collider.
        static void Trigger(string message, Collider mover, Collider trigger)
        {
            foreach (var (c, other) in new[] { (mover, trigger), (trigger, mover) })
            {
                c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
                var body = c.attachedRigidbody;
                if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
