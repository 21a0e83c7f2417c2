// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime listeners and the
// persistent calls a scene or prefab wires (serialized with the event, so a copy calls the copy of its target).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        internal void Add(Delegate d) => m_Listeners.Add(d);
        internal Delegate[] Snapshot() => m_Listeners.ToArray();
    }

    // A call wired in the editor: a method without arguments on a target object.
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        internal void Invoke()
        {
            if (Object.IsAlive(target)) ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, methodName))();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke();
            foreach (UnityAction a in Snapshot()) a();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}
