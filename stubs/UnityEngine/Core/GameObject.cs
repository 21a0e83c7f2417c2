// Stand-in for the Unity engine (UnityEngine): GameObject — components, activation, tags/layers, Find, CreatePrimitive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;   // set on roots; null for assets (prefabs), which get no lifecycle
        internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneData.ForNewObject) { }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_Scene = scene;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (scene != null) Engine.Objects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// Unity reports an error when the tag is not defined; this stub only compares the strings,
        /// so an unknown tag simply gives false.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;
        internal bool InScene => transform.root.gameObject.m_Scene != null;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != was && InScene) { if (was) Engine.Deactivate(this); else Engine.Activate(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform.GetType() == type ? m_Transform : Transform.Replace(this, type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb && InScene)
            {
                Engine.Behaviours.Add(mb);
                if (activeInHierarchy) Engine.Awaken(mb);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) is Component c) return c;
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Engine.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Engine.Objects.FirstOrDefault(g => !g.m_Destroyed && g.name == name && g.activeInHierarchy);
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in Engine.Objects)
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.name == parts[0])
                {
                    var t = parts.Length > 1 ? g.m_Transform.Find(parts[1]) : g.m_Transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }
        /// <summary>
        /// Unity throws a UnityException for a tag that is not defined; this stub returns whatever
        /// objects carry that string, or an empty array.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => !g.m_Destroyed && g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Unity also gives the MeshFilter the built-in mesh of the primitive; here no mesh is
            // assigned, so only the component set and colliders match.
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
