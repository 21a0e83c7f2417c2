// Unity's part of loading a scene object: before Awake, every serialized field the scene would have set holds a
// value. Art and prefabs are not here, so each empty inspector field gets a blank placeholder of its type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Fills the empty serialized fields of obj (public or [SerializeField], not [NonSerialized]; [HideInInspector] ones are serialized too).
        // A scene object's placeholders are its children (so they share its scene, and DontDestroyOnLoad, as referenced parts do).
        public static void Fill(object obj)
        {
            var owner = (obj as Component)?.transform;
            for (var t = obj.GetType(); t != null && t.Assembly.GetName().Name == "Assembly-CSharp"; t = t.BaseType)
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(obj) != null && !(f.GetValue(obj) is Object o && !o)) continue;
                    var value = Make(f.FieldType, f.Name, owner);
                    if (value != null) f.SetValue(obj, value);
                }
        }

        // n blank placeholders of type T (an array the scene fills with n items), children of owner.
        public static T[] Many<T>(int n, string name, Component owner = null) where T : class
        {
            var items = new T[n];
            for (int i = 0; i < n; i++) items[i] = (T)Make(typeof(T), name + i, owner?.transform);
            return items;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        // A blank value of type t, as an empty scene slot or a missing asset would be filled; null for game types.
        public static object Make(Type t, string name, Transform owner = null)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(string)) return "";
            var fromString = t.GetMethod("op_Implicit", new[] { typeof(string) });
            if (fromString != null && fromString.ReturnType == t) return fromString.Invoke(null, new object[] { "" });
            if (t == typeof(GameObject))
                return name.Contains("Prefab") ? ResourceRegistry.NewPrefab(name) : Part(name, owner);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (!IsEngineType(t) || t.IsAbstract) return null;
                var c = Part(name, owner).AddComponent(t);
                if (c is Renderer r) r.sharedMaterial = (Material)Make(typeof(Material), name);   // a renderer draws with a material
                return c;
            }
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (t == typeof(Material)) return new Material((Shader)null) { name = name };
            if (t == typeof(Sprite))
            {
                var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
                sprite.name = name;
                return sprite;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : Activator.CreateInstance(t, true);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (!IsEngineType(t) || t.IsAbstract) return null;
                var o = (Object)(t.GetConstructor(Fields, null, Type.EmptyTypes, null)?.Invoke(null) ?? FormatterServices.GetUninitializedObject(t));
                o.name = name;
                return o;
            }
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(Type.EmptyTypes) != null
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t))
                return Activator.CreateInstance(t);
            return null;
        }

        // A part of a scene object: its child (a UI element under a canvas has a RectTransform).
        public static GameObject Part(string name, Transform owner)
        {
            var go = new GameObject(name);
            if (owner == null) return go;
            go.transform.SetParent(owner, false);
            for (var t = owner; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() != null) { go.AddComponent<RectTransform>(); break; }
            return go;
        }

        // The engine's and the plug-ins' types get placeholders; the game's own (PL...) are set up by the scenes.
        static bool IsEngineType(Type t) => t.Assembly.GetName().Name == "UnityEngine" || !t.Name.StartsWith("PL");
    }
}
