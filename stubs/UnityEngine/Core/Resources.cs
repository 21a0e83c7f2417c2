// Stand-in for the Unity engine (UnityEngine): Resources — returns the placeholder registered in UnityEngine.StandIn.ResourceRegistry, else null.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = StandIn.ResourceRegistry.Get(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unity unloads unused assets in the background; this stub unloads nothing and reports the
        /// operation done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
