// Stand-in for the Unity engine (UnityEngine): ScriptableObject — base of data assets (placeholders come from ResourceRegistry).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)System.Activator.CreateInstance(typeof(T), true);
    }
}
