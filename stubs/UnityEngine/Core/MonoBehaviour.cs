// Stand-in for the Unity engine (UnityEngine): MonoBehaviour — script base with coroutines (driven by Engine/PlayerLoop).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this stub has no Invoke methods and stops coroutines only by method name or
    /// all together.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
    }
}
