// Stand-in for the Unity engine (UnityEngine): Material and Shader — property values and keywords are held, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        public static Shader Find(string name)
        {
            // Find never gives null in this stub and makes a shader for any name. Unity returns
            // null for a shader it cannot find.
            if (!s_Found.TryGetValue(name, out var s) || !s) s_Found[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        /// <summary>
        /// Always true in this stub. Unity returns false when the shader cannot run on the current
        /// graphics device.
        /// </summary>
        public bool isSupported => true;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[PropertyToID(name)] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();
        readonly List<string> m_Keywords = new List<string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value is Vector4[] arr ? arr.Clone() : kv.Value;
            m_Keywords.AddRange(source.m_Keywords);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        T Get<T>(int id, T fallback) => m_Props.TryGetValue(id, out var v) && v is T t ? t : fallback;
        /// <summary>
        /// In this stub, this is true only for a property set on this material. Unity answers
        /// whether the material's shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(Shader.PropertyToID(name));

        public void SetFloat(string name, float value) => m_Props[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetColor(string name, Color value) => m_Props[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => Get(Shader.PropertyToID(name), default(Color));
        public void SetVector(string name, Vector4 value) => m_Props[Shader.PropertyToID(name)] = value;
        public void SetVectorArray(string name, List<Vector4> values) => m_Props[Shader.PropertyToID(name)] = values.ToArray();
        public void SetVectorArray(string name, Vector4[] values) => m_Props[Shader.PropertyToID(name)] = (Vector4[])values.Clone();
        public void SetMatrix(string name, Matrix4x4 value) => m_Props[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => m_Props[Shader.PropertyToID(name)] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name), null);
        public void SetTextureOffset(string name, Vector2 value) => m_Props[Shader.PropertyToID(name + "_ST.offset")] = value;
        public Vector2 GetTextureOffset(string name) => Get(Shader.PropertyToID(name + "_ST.offset"), Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Props[Shader.PropertyToID(name + "_ST.scale")] = value;
        public Vector2 GetTextureScale(string name) => Get(Shader.PropertyToID(name + "_ST.scale"), Vector2.one);

        public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
    }
}
