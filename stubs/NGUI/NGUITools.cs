// Stand-in for NGUI: NGUITools, helper functions over the game object hierarchy.
using UnityEngine;

public static class NGUITools
{
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }
}
