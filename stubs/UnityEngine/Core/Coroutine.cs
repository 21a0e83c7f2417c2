// Stand-in for the Unity engine (UnityEngine): Coroutine and the yield instructions (resumed by Engine's scheduler).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitStart;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) => m_Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity, where this class derives from CustomYieldInstruction and so is an IEnumerator,
    /// this stub class derives from nothing.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) => m_Seconds = time;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
