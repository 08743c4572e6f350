// Part of the UnityEngine stand-in's core (no Unity counterpart): runs coroutines and Invoke calls on
// the engine's frame loop. A coroutine steps at once when started, then resumes per what it yielded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Coroutines
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float repeat;
            public bool cancelled;
        }

        const double Epsilon = 1e-5;

        static readonly List<Coroutine> s_all = new List<Coroutine>();
        static readonly List<Coroutine> s_normal = new List<Coroutine>();
        static readonly List<Coroutine> s_fixed = new List<Coroutine>();
        static readonly List<Coroutine> s_endOfFrame = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void Reset()
        {
            foreach (Coroutine c in s_all)
            {
                c.m_stopped = true;
                c.m_done = true;
            }
            s_all.Clear();
            s_normal.Clear();
            s_fixed.Clear();
            s_endOfFrame.Clear();
            s_invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!Object.IsAlive(owner))
            {
                return null;
            }
            if (!Object.IsAlive(owner.gameObject) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine();
            c.m_owner = owner;
            c.m_methodName = name;
            c.m_stack.Push(routine);
            s_all.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.m_stopped || !Object.IsAlive(c.m_owner))
                {
                    End(c);
                    return;
                }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_owner);
                    End(c);
                    return;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        End(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.m_stack.Push((IEnumerator)y);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.m_done)
                    {
                        continue;
                    }
                    if (other.m_waiters == null)
                    {
                        other.m_waiters = new List<Coroutine>();
                    }
                    other.m_waiters.Add(c);
                    return;
                }
                Schedule(c, y);
                return;
            }
        }

        static void Schedule(Coroutine c, object y)
        {
            c.m_resumeFrame = Time.s_frameCount + 1;
            c.m_resumeTime = 0;
            c.m_www = null;
            if (y is WaitForSeconds)
            {
                c.m_resumeTime = Time.s_time + ((WaitForSeconds)y).m_seconds;
                s_normal.Add(c);
            }
            else if (y is WaitForFixedUpdate)
            {
                s_fixed.Add(c);
            }
            else if (y is WaitForEndOfFrame)
            {
                s_endOfFrame.Add(c);
            }
            else if (y is WWW)
            {
                c.m_www = (WWW)y;
                s_normal.Add(c);
            }
            else
            {
                s_normal.Add(c);
            }
        }

        static void End(Coroutine c)
        {
            if (c.m_done)
            {
                return;
            }
            c.m_done = true;
            s_all.Remove(c);
            if (c.m_waiters != null)
            {
                List<Coroutine> waiters = c.m_waiters;
                c.m_waiters = null;
                foreach (Coroutine w in waiters)
                {
                    if (!w.m_done)
                    {
                        Step(w);
                    }
                }
            }
        }

        // Coroutines that yielded null, WaitForSeconds, a WWW or anything else (after Update).
        internal static void RunNormal()
        {
            if (s_normal.Count > 0)
            {
                Coroutine[] list = s_normal.ToArray();
                s_normal.Clear();
                foreach (Coroutine c in list)
                {
                    if (c.m_stopped || !Object.IsAlive(c.m_owner))
                    {
                        End(c);
                        continue;
                    }
                    if (Time.s_frameCount < c.m_resumeFrame || Time.s_time + Epsilon < c.m_resumeTime || (c.m_www != null && !c.m_www.isDone))
                    {
                        s_normal.Add(c);
                        continue;
                    }
                    Step(c);
                }
            }
            RunInvokes();
        }

        internal static void RunFixed()
        {
            RunAll(s_fixed);
        }

        internal static void RunEndOfFrame()
        {
            RunAll(s_endOfFrame);
        }

        static void RunAll(List<Coroutine> waiting)
        {
            if (waiting.Count == 0)
            {
                return;
            }
            Coroutine[] list = waiting.ToArray();
            waiting.Clear();
            foreach (Coroutine c in list)
            {
                Step(c);
            }
        }

        // Stops the owner's coroutines (all of them, or those started by that method name).
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            for (int i = s_all.Count - 1; i >= 0; i--)
            {
                Coroutine c = s_all[i];
                if (ReferenceEquals(c.m_owner, owner) && (methodName == null || c.m_methodName == methodName))
                {
                    c.m_stopped = true;
                }
            }
        }

        static void RunInvokes()
        {
            if (s_invokes.Count == 0)
            {
                return;
            }
            InvokeEntry[] list = s_invokes.ToArray();
            foreach (InvokeEntry e in list)
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (!Object.IsAlive(e.owner))
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.s_time + Epsilon < e.time)
                {
                    continue;
                }
                if (e.repeat < 0)
                {
                    e.cancelled = true;
                }
                else
                {
                    e.time += Math.Max(e.repeat, 0.0001f);
                }
                MethodInfo m = Messages.Pick(e.owner.GetType(), e.name, null);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.owner, m);
            }
            s_invokes.RemoveAll(x => x.cancelled);
        }
    }
}
