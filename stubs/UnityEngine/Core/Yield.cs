// Stand-ins for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame and
// WaitForFixedUpdate (Unity 4): what a coroutine yields to say when it wants to go on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal bool m_stopped;
        // What it waits for: resume frame (null and other yields), time (WaitForSeconds), a WWW, or
        // the coroutines waiting for this one to end.
        internal int m_resumeFrame;
        internal double m_resumeTime;
        internal WWW m_www;
        internal List<Coroutine> m_waiters;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
