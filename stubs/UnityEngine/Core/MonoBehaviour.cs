// Stand-in for UnityEngine.MonoBehaviour (Unity 4): the base of the game's scripts. The engine calls
// their message methods (Awake, Start, Update, ...) by reflection; coroutines and Invoke run on the
// engine's frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal bool m_mainCalled;
        internal bool m_onEnableCalled;
        internal Messages.TypeInfo m_info;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }
    }
}
