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

        public bool useGUILayout = true;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Pick(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { Messages.ConvertArg(value, m.GetParameters()[0].ParameterType) };
            object result;
            if (!Messages.TryInvoke(this, m, args, out result, false) || result == null)
            {
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)result, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Coroutines.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Coroutines.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Coroutines.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return Coroutines.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Coroutines.IsInvoking(this, methodName);
        }
    }
}
