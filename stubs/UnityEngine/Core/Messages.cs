// Part of the UnityEngine stand-in's core (no Unity counterpart): finds message methods (Update,
// OnTriggerEnter, SendMessage targets, ...) on script types by reflection, caches them per type, and
// calls them, logging an exception instead of letting it end the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal sealed class TypeInfo
        {
            public MethodInfo Awake;
            public MethodInfo Main;
            public MethodInfo OnEnable;
            public MethodInfo OnDisable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo FixedUpdate;
            public MethodInfo LateUpdate;
            public MethodInfo OnGUI;
            public MethodInfo OnDestroy;
        }

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<Type, TypeInfo> s_types = new Dictionary<Type, TypeInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly object[] s_noArgs = new object[0];

        internal static TypeInfo Info(Type t)
        {
            TypeInfo info;
            if (s_types.TryGetValue(t, out info))
            {
                return info;
            }
            info = new TypeInfo();
            info.Awake = Parameterless(t, "Awake");
            info.Main = Parameterless(t, "Main");
            info.OnEnable = Parameterless(t, "OnEnable");
            info.OnDisable = Parameterless(t, "OnDisable");
            info.Start = Parameterless(t, "Start");
            info.Update = Parameterless(t, "Update");
            info.FixedUpdate = Parameterless(t, "FixedUpdate");
            info.LateUpdate = Parameterless(t, "LateUpdate");
            info.OnGUI = Parameterless(t, "OnGUI");
            info.OnDestroy = Parameterless(t, "OnDestroy");
            s_types[t] = info;
            return info;
        }

        static MethodInfo Parameterless(Type t, string name)
        {
            foreach (MethodInfo m in Find(t, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // Every instance method of that name declared between the script type and MonoBehaviour
        // (exclusive), most derived first.
        internal static MethodInfo[] Find(Type t, string name)
        {
            MethodInfo[] found;
            var key = (t, name);
            if (s_methods.TryGetValue(key, out found))
            {
                return found;
            }
            var list = new List<MethodInfo>();
            for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(Object) && c != typeof(object); c = c.BaseType)
            {
                foreach (MethodInfo m in c.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    bool byRef = false;
                    foreach (ParameterInfo p in m.GetParameters())
                    {
                        if (p.ParameterType.IsByRef)
                        {
                            byRef = true;
                        }
                    }
                    if (!byRef)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            s_methods[key] = found;
            return found;
        }

        // The method a SendMessage(name, value) call reaches: one taking no argument, or one taking
        // a single argument that the value fits.
        internal static MethodInfo Pick(Type t, string name, object value)
        {
            MethodInfo none = null;
            MethodInfo one = null;
            foreach (MethodInfo m in Find(t, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 && none == null)
                {
                    none = m;
                }
                else if (ps.Length == 1 && one == null && Fits(value, ps[0].ParameterType))
                {
                    one = m;
                }
            }
            if (value != null)
            {
                return one ?? none;
            }
            return none ?? one;
        }

        // The method a call with these arguments reaches (Engine.Broadcast).
        internal static MethodInfo PickArgs(Type t, string name, object[] args, out object[] callArgs)
        {
            callArgs = null;
            MethodInfo fallback = null;
            foreach (MethodInfo m in Find(t, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == args.Length)
                {
                    bool ok = true;
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (!Fits(args[i], ps[i].ParameterType))
                        {
                            ok = false;
                        }
                    }
                    if (ok)
                    {
                        callArgs = new object[args.Length];
                        for (int i = 0; i < ps.Length; i++)
                        {
                            callArgs[i] = ConvertArg(args[i], ps[i].ParameterType);
                        }
                        return m;
                    }
                }
                if (fallback == null && ps.Length == 0)
                {
                    fallback = m;
                }
                if (fallback == null && ps.Length == 1 && ps[0].ParameterType == typeof(object[]))
                {
                    fallback = m;
                }
            }
            if (fallback != null)
            {
                callArgs = fallback.GetParameters().Length == 0 ? null : new object[] { args };
            }
            return fallback;
        }

        static bool Fits(object value, Type type)
        {
            if (value == null)
            {
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            return value is IConvertible && (type.IsPrimitive || type.IsEnum) && value.GetType().IsPrimitive;
        }

        internal static object ConvertArg(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (type.IsEnum)
                {
                    return Enum.ToObject(type, value);
                }
                return Convert.ChangeType(value, type);
            }
            catch (Exception)
            {
                return value;
            }
        }

        // Calls a method on a behaviour; an exception is logged and gives false. A returned
        // IEnumerator is started as a coroutine when startCoroutine is set.
        internal static bool TryInvoke(MonoBehaviour target, MethodInfo m, object[] args, out object result, bool startCoroutine)
        {
            result = null;
            try
            {
                result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args ?? s_noArgs, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return false;
            }
            if (startCoroutine && result is IEnumerator)
            {
                Coroutines.Start(target, (IEnumerator)result, null);
            }
            return true;
        }

        internal static void Call(MonoBehaviour target, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            object result;
            // A returned IEnumerator is started as a coroutine whatever method m is; Unity does
            // not run Awake, Update, FixedUpdate or LateUpdate as coroutines.
            TryInvoke(target, m, null, out result, true);
        }

        // SendMessage to one behaviour: true when it has a receiver.
        internal static bool Send(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Pick(b.GetType(), name, value);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { ConvertArg(value, ps[0].ParameterType) };
            object result;
            TryInvoke(b, m, args, out result, true);
            return true;
        }
    }
}
