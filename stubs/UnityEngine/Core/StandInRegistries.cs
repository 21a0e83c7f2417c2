// Stand-in control surface (not Unity API): the scene and resource registries the Player fills.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class SceneRegistry
    {
        internal sealed class Entry { internal int buildIndex; internal string name; internal Action build; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        // Declares scene buildIndex/name; build creates its objects when SceneManager loads it.
        public static void Register(int buildIndex, string name, Action build)
        {
            s_Entries.RemoveAll(e => e.buildIndex == buildIndex);
            s_Entries.Add(new Entry { buildIndex = buildIndex, name = name, build = build });
        }
        internal static Entry Find(int buildIndex) => s_Entries.FirstOrDefault(e => e.buildIndex == buildIndex);
        internal static Entry Find(string name) => s_Entries.FirstOrDefault(e => e.name == name || e.name.EndsWith("/" + name));
        internal static void Clear() => s_Entries.Clear();
    }

    public static class ResourceRegistry
    {
        static readonly Dictionary<string, Object> s_Items = new Dictionary<string, Object>();

        // Makes Resources.Load(path) return placeholder (a GameObject placeholder is turned into a prefab asset if it was in a scene).
        public static void Register(string path, Object placeholder)
        {
            if (placeholder is GameObject go) MakeAsset(go);
            s_Items[path] = placeholder;
        }
        // A new prefab asset: a GameObject outside every scene, so components added to it get no Awake/OnEnable/Update.
        public static GameObject NewPrefab(string name) => new GameObject(name, (SceneData)null);
        // Takes a root GameObject out of the scene (no more lifecycle calls) so it serves as a prefab asset.
        public static void MakeAsset(GameObject root)
        {
            if (root.m_Transform.m_Parent != null || root.m_Scene == null) return;
            if (root.activeInHierarchy) Engine.Deactivate(root);
            Engine.SetInScene(root, false);
            root.m_Scene = null;
        }
        internal static Object Get(string path) => s_Items.TryGetValue(path, out var o) && Object.IsAlive(o) ? o : null;
        internal static void Clear() => s_Items.Clear();
    }
}
