// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built from UnityEngine.StandIn.SceneRegistry; loads happen
// at the start of the next frame, destroy the old scene's objects (not those marked DontDestroyOnLoad) and raise sceneLoaded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded = true;
        internal static readonly SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData Active = new SceneData { name = "" };
        internal static SceneData Building;
        internal static readonly List<SceneData> Loaded = new List<SceneData> { Active };
        internal static SceneData ForNewObject => Building ?? Active;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) => m_Data = data;
        public string name => m_Data?.name;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data?.isLoaded ?? false;
    }

    public static class SceneManager
    {
        internal static readonly List<(StandIn.SceneRegistry.Entry entry, LoadSceneMode mode, AsyncOperation op)> s_Pending =
            new List<(StandIn.SceneRegistry.Entry, LoadSceneMode, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(SceneData.Active);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(SceneData.Loaded.FirstOrDefault(s => s.buildIndex == buildIndex));
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // Unity reports an error for an object that has a parent or is not in a scene, or for
            // a scene that is not valid. Here such a call is silently ignored.
            if (go.transform.parent == null && go.m_Scene != null && scene.m_Data != null) go.m_Scene = scene.m_Data;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(StandIn.SceneRegistry.Find(sceneBuildIndex), sceneBuildIndex.ToString(), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(StandIn.SceneRegistry.Find(sceneName), sceneName, mode);
        /// <summary>
        /// Unity's asynchronous load can take several frames. Here the whole load runs in one step
        /// at the start of the next frame, and the operation is done as soon as that step has run.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(StandIn.SceneRegistry.Find(sceneBuildIndex), sceneBuildIndex.ToString(), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(StandIn.SceneRegistry.Find(sceneName), sceneName, mode);

        static AsyncOperation Queue(StandIn.SceneRegistry.Entry entry, string what, LoadSceneMode mode)
        {
            if (entry == null)
            {
                Debug.LogError($"Scene '{what}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            s_Pending.Add((entry, mode, op));
            return op;
        }

        // Called by the player loop at the start of a frame.
        internal static void ProcessPending()
        {
            var pending = s_Pending.ToList();
            s_Pending.Clear();
            foreach (var (entry, mode, op) in pending)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var go in Engine.Objects.ToArray())
                        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene != SceneData.DontDestroy) Engine.DestroyNow(go);
                    Engine.Compact();
                    foreach (var s in SceneData.Loaded) s.isLoaded = false;
                    SceneData.Loaded.Clear();
                }
                var data = new SceneData { name = entry.name, buildIndex = entry.buildIndex };
                SceneData.Loaded.Add(data);
                if (mode == LoadSceneMode.Single) { SceneData.Active = data; Time.s_LevelLoad = Time.s_Time; }
                SceneData.Building = data;
                try { entry.build?.Invoke(); }
                catch (System.Exception e) { Engine.Report(e); }
                finally { SceneData.Building = null; }
                op.isDone = true;
                try { sceneLoaded?.Invoke(new Scene(data), mode); }
                catch (System.Exception e) { Engine.Report(e); }
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            sceneLoaded = null;
            SceneData.Loaded.Clear();
            SceneData.Active = new SceneData { name = "" };
            SceneData.Loaded.Add(SceneData.Active);
        }
    }
}
