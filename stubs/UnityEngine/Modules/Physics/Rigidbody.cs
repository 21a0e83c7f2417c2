// Stand-in for the Unity engine (UnityEngine): Rigidbody, joints and collision records. Nothing is simulated:
// forces change the stored velocities as one physics step would, Move* place the body, and no collision ever happens.
using System;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete = 0, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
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

        Vector3 Delta(Vector3 v, ForceMode mode, float invMass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * invMass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v * invMass;
                default: return v;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Delta(force, mode, 1f / mass);
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        // The centre of mass is taken at the body's origin and the inertia tensor as unit (Unity's values for a body without colliders).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Delta(torque, mode, 1f);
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

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
