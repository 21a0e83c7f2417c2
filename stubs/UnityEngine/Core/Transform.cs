// Stand-in for the Unity engine (UnityEngine): Transform — the parent/child hierarchy with local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected internal Transform() { }

        // Swaps a GameObject's Transform for a subclass (RectTransform), keeping placement and hierarchy.
        internal static Transform Replace(GameObject go, Type type)
        {
            var old = go.m_Transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var c in old.m_Children) { c.m_Parent = t; t.m_Children.Add(c); }
            go.m_Components[0] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
            return t;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        // Rotations are kept normalized, as Unity keeps them (a zero quaternion becomes the identity).
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = Quaternion.Normalize(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        public Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition), m_LocalScale);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v)
        {
            var local = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
            return m_Parent == null ? local : m_Parent.TransformVector(local);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var inParent = m_Parent == null ? v : m_Parent.InverseTransformVector(v);
            return Div(Quaternion.Inverse(m_LocalRotation) * inParent, m_LocalScale);
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }
        public void Translate(float x, float y, float z) => position += TransformDirection(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || (p != null && p.IsChildOf(this))) return;
            var go = gameObject;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasInScene = go.InScene, wasActive = go.activeInHierarchy;
            var scene = root.gameObject.m_Scene;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (p == null) go.m_Scene = scene;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_LocalScale = p == null ? ws : Div(ws, p.lossyScale);
            }
            bool inScene = go.InScene, wasLive = wasInScene && wasActive;
            if (inScene != wasInScene) Engine.SetInScene(go, inScene);
            if (wasLive != (inScene && go.activeInHierarchy)) { if (wasLive) Engine.Deactivate(go); else Engine.Activate(go); }
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        /// <summary>
        /// Unity throws its own UnityException for an index outside the children. Here the list
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public int childCount => m_Children.Count;
        /// <summary>
        /// Unity moves a root object to the front of its scene's root objects. Here a root has no
        /// sibling order, so the call does nothing.
        /// </summary>
        public void SetAsFirstSibling() { if (m_Parent == null) return; m_Parent.m_Children.Remove(this); m_Parent.m_Children.Insert(0, this); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.gameObject.name == part && !c.m_Destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public enum Space { World, Self }
}
