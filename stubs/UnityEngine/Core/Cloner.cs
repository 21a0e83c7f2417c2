// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate does — copies a GameObject hierarchy with its components,
// copying serialized field values the way Unity's serializer does and re-pointing references into the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)FormatterServices.GetUninitializedObject(original.GetType());
                copy.m_InstanceID = Object.NewID();
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);

            var src = srcRoot.m_Transform;
            var t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                root.m_Scene = null;
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (worldSpace) { t.position = src.position; t.rotation = src.rotation; }
            }
            else
            {
                root.m_Scene = SceneData.ForNewObject;
                t.m_LocalPosition = position ?? src.position;
                t.m_LocalRotation = rotation ?? src.rotation;
            }
            if (root.InScene)
            {
                Engine.SetInScene(root, true);
                // Every active object of the copy is woken, as Unity does, even one an earlier Awake has moved out of it.
                foreach (var go in Engine.Subtree(root).ToArray())
                    foreach (var c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Engine.Awaken(mb);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, (SceneData)null) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
            map[src] = go;
            var st = src.m_Transform;
            var t = st.GetType() == typeof(Transform) ? go.m_Transform : Transform.Replace(go, st.GetType());
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c == st || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.m_Children)
            {
                var cc = CloneTree(child.gameObject, map).m_Transform;
                cc.m_Parent = t;
                t.m_Children.Add(cc);
            }
            return go;
        }

        // Unity serializes public or [SerializeField] fields of serializable types on scripts, and all state of engine types.
        static readonly HashSet<Type> s_Bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !s_Bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType))) list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // Nested lists and arrays of lists pass this check, though Unity serializes neither.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return IsCustom(t);
        }
        static bool IsCustom(Type t) =>
            (IsEngine(t) || t.IsSerializable) && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly
            && !t.Assembly.GetName().Name.StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
                if (TryCopy(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
        }

        // Returns false where Unity would not carry the value over (the copy keeps what its constructor made).
        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            switch (v)
            {
                // A null stays null in the copy here, while Unity's serializer gives an empty
                // array or list, or a new instance of a custom class, in place of null.
                case null: return true;
                case Object o: result = map != null && map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, depth, out var e)) arr.SetValue(e, i);
                    result = arr;
                    return true;
            }
            var t = v.GetType();
            // Structs are kept as they are, so Object references and lists inside them are neither
            // re-pointed into the copy nor copied, unlike Unity, which serializes structs field by
            // field.
            if (t.IsValueType) return true;
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var coll = Activator.CreateInstance(t);
                if (v is IDictionary d)
                {
                    foreach (DictionaryEntry de in d)
                        if (TryCopy(de.Key, map, depth, out var k) && TryCopy(de.Value, map, depth, out var val)) ((IDictionary)coll)[k] = val;
                }
                else
                    foreach (var item in (IList)v) ((IList)coll).Add(TryCopy(item, map, depth, out var e) ? e : null);
                result = coll;
                return true;
            }
            if (depth >= 10 || !IsCustom(t)) return false;
            // The copy takes the value's runtime type, while Unity builds the field's declared
            // type and drops any subclass fields.
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            result = copy;
            return true;
        }
    }
}
