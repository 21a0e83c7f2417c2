// Stand-in control surface (not Unity API): what the editor does when a scene's or a prefab's button is wired to a method
// of one of its objects (UnityEditor.Events.UnityEventTools.AddPersistentListener).
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    public static class Wiring
    {
        // Wires e to call's method on call's target (a scene or prefab object), as a persistent call a copy carries to the copy.
        public static void AddPersistentListener(UnityEvent e, UnityAction call) =>
            e.m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
    }
}
