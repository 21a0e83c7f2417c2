// Stand-in for the Unity engine (UnityEngine): Object — identity, liveness, Instantiate, Destroy, DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextID;
        /// <summary>
        /// IDs here count up from 1 for every object; Unity gives objects created at runtime
        /// negative IDs, so only their uniqueness carries over.
        /// </summary>
        internal static int NewID() => ++s_NextID;
        internal int m_InstanceID = NewID();
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xa = IsAlive(x), ya = IsAlive(y);
            return xa && ya ? ReferenceEquals(x, y) : xa == ya;
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => IsAlive(o);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (IsAlive(obj)) Engine.PendingDestroy.Add((obj, Time.time + t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || !go.InScene) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_Scene = SceneData.DontDestroy;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            }
            return list.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }
}
