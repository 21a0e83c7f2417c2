// Stand-in for the Unity engine (UnityEngine): Rigidbody, joints and collision records. Each fixed step (after the
// FixedUpdate calls) every active non-kinematic body integrates the forces and torques given since the last step, gravity,
// drag and its velocities into its position and rotation, its move stopping where its colliders meet a solid collider
// (Contacts.cs: the contact and trigger messages); impulses and velocity changes take effect at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete = 0, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        Vector3 m_Acceleration, m_AngularAcceleration;   // from the forces and torques given since the last step

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        // The centre of mass is the body's origin; the inertia tensor is Unity's over the body's enabled solid colliders, the
        // mass shared by their volumes: a sphere's own 2/5 m r², a box's (any other shape a box of its bounds, as the queries
        // take it) m (a² + b²) / 12 of its full sizes, each moved to the origin by the parallel axes (unit, as Unity has it,
        // for a body without colliders).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_AngularAcceleration += ByInertia(torque); break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: angularVelocity += ByInertia(torque); break;
                default: angularVelocity += torque; break;
            }
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);

        public Vector3 inertiaTensor
        {
            get
            {
                var shapes = new List<(Vector3 centre, Vector3 own, float volume)>();
                foreach (var c in GetComponentsInChildren<Collider>())
                {
                    if (c.isTrigger || !c.enabled || c.attachedRigidbody != this) continue;
                    Vector3 scale = Abs(c.transform.lossyScale), centre = transform.InverseTransformPoint(c.transform.TransformPoint(c.LocalBounds.center));
                    if (c is SphereCollider sphere)
                    {
                        float r = sphere.radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
                        shapes.Add((centre, Vector3.one * (0.4f * r * r), 4f / 3f * Mathf.PI * r * r * r));
                    }
                    else
                    {
                        Vector3 s = Vector3.Scale(c.LocalBounds.size, scale);
                        shapes.Add((centre, new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) / 12f, s.x * s.y * s.z));
                    }
                }
                float total = 0f;
                foreach (var shape in shapes) total += shape.volume;
                if (total <= 0f) return Vector3.one;
                Vector3 inertia = Vector3.zero;
                foreach (var (p, own, volume) in shapes)
                    inertia += (own + new Vector3(p.y * p.y + p.z * p.z, p.x * p.x + p.z * p.z, p.x * p.x + p.y * p.y)) * (mass * volume / total);
                return inertia;
            }
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        Vector3 ByInertia(Vector3 torque)
        {
            Vector3 local = transform.InverseTransformDirection(torque), inertia = inertiaTensor;
            return transform.TransformDirection(new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z));
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 c = transform.position, from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = c - from;
            float dist = (c - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir.normalized * explosionForce * scale, mode);
        }

        // One simulation step of dt seconds: the accumulated accelerations and gravity change the velocities, drag damps
        // them (v *= 1 - drag * dt, at least 0), the angular speed is held to maxAngularVelocity, then the body moves.
        void Step(float dt)
        {
            Vector3 a = m_Acceleration, alpha = m_AngularAcceleration;
            m_Acceleration = m_AngularAcceleration = Vector3.zero;
            if (isKinematic) return;
            Vector3 v = (velocity + (a + (useGravity ? Physics.gravity : Vector3.zero)) * dt) * Mathf.Clamp01(1f - drag * dt);
            Vector3 w = freezeRotation ? Vector3.zero : (angularVelocity + alpha * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            velocity = v;
            angularVelocity = w;
            Contacts.Move(this, v * dt);
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }

        // The physics step over the bodies of the loaded scenes' active objects.
        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (var go in Engine.Objects)
                if (!go.m_Destroyed && go.activeInHierarchy && go.InScene)
                    foreach (var c in go.m_Components) if (c is Rigidbody rb && !rb.m_Destroyed) bodies.Add(rb);
            Contacts.Begin();
            foreach (var rb in bodies) rb.Step(dt);
            Contacts.End();
        }
    }

    [Serializable]
    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    [Serializable]
    public struct JointMotor
    {
        public float targetVelocity { get; set; }
        public float force { get; set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class HingeJoint : Joint
    {
        public JointMotor motor { get; set; }
        public JointSpring spring { get; set; }
    }

    public class FixedJoint : Joint
    {
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    // What a script hears of a contact: the other collider and its rigidbody (whose object and transform stand for it if it
    // has one), the other's velocity less its own, and the contact point with the normal pointing towards this side.
    public class Collision
    {
        internal Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity, Vector3 point, Vector3 normal, Collider thisCollider)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = thisCollider, otherCollider = collider } };
        }
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }
}
