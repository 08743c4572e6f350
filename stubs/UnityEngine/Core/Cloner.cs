// Part of the UnityEngine stand-in's core (no Unity counterpart): Object.Instantiate. Clones a
// GameObject hierarchy (or a component's whole GameObject) copying every component field, re-pointing
// references into the original hierarchy at the clone's counterparts, copying arrays and collections
// and the game's [Serializable] data objects so the clone owns its own, then wakes the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (ReferenceEquals(sourceRoot, null) && original is Component)
            {
                sourceRoot = ((Component)original).m_gameObject;
            }
            if (ReferenceEquals(sourceRoot, null))
            {
                Object copy = original.CloneRaw();
                copy.m_instanceId = Object.NewInstanceId();
                copy.m_destroyed = false;
                copy.m_name = original.m_name + "(Clone)";
                var plainMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                plainMap[original] = copy;
                CopyFields(copy, typeof(object), plainMap);
                try
                {
                    copy.OnCloned();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = sourceRoot.Subtree();
            var created = new List<GameObject>();
            var components = new List<Component>();
            foreach (GameObject g in sources)
            {
                var ng = (GameObject)g.CloneRaw();
                ng.m_instanceId = Object.NewInstanceId();
                ng.m_destroyed = false;
                ng.m_asset = false;
                ng.m_dontDestroyOnLoad = false;
                ng.m_components = new List<Component>();
                map[g] = ng;
                created.Add(ng);
                foreach (Component c in g.m_components)
                {
                    if (c.m_destroyed)
                    {
                        continue;
                    }
                    var nc = (Component)c.CloneRaw();
                    nc.m_instanceId = Object.NewInstanceId();
                    nc.m_destroyed = false;
                    nc.m_gameObject = ng;
                    nc.m_awoken = false;
                    MonoBehaviour mb = nc as MonoBehaviour;
                    if (!ReferenceEquals(mb, null))
                    {
                        mb.m_started = false;
                        mb.m_mainCalled = false;
                        mb.m_onEnableCalled = false;
                    }
                    map[c] = nc;
                    ng.m_components.Add(nc);
                    components.Add(nc);
                }
                ng.m_transform = (Transform)map[g.m_transform];
            }
            // The hierarchy: the clone's root has no parent.
            foreach (GameObject g in sources)
            {
                Transform t = g.m_transform;
                var nt = (Transform)map[t];
                nt.m_children = new List<Transform>();
                foreach (Transform child in t.m_children)
                {
                    nt.m_children.Add((Transform)map[child]);
                }
                nt.m_parent = ReferenceEquals(g, sourceRoot) ? null : (Transform)map[t.m_parent];
            }
            var rootClone = (GameObject)map[sourceRoot];
            rootClone.m_name = sourceRoot.m_name + "(Clone)";
            Transform rootTransform = rootClone.m_transform;
            if (setPose)
            {
                rootTransform.m_localPosition = position;
                rootTransform.m_localRotation = rotation;
            }
            else if (!ReferenceEquals(sourceRoot.m_transform.m_parent, null))
            {
                rootTransform.m_localPosition = sourceRoot.m_transform.position;
                rootTransform.m_localRotation = sourceRoot.m_transform.rotation;
            }
            if (!ReferenceEquals(sourceRoot.m_transform.m_parent, null))
            {
                rootTransform.m_localScale = sourceRoot.m_transform.lossyScale;
            }
            // Component fields (not the core's own bookkeeping, set above).
            foreach (Component nc in components)
            {
                CopyFields(nc, StopType(nc), map);
            }
            foreach (GameObject ng in created)
            {
                Engine.RegisterGameObject(ng);
            }
            foreach (Component nc in components)
            {
                try
                {
                    nc.OnCloned();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, nc);
                }
            }
            foreach (Component nc in components)
            {
                RegisterComponent(nc);
            }
            Engine.AwakeNew(created);
            return (Object)map[original];
        }

        static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                Engine.RegisterBehaviour(mb);
            }
        }

        // The first core base type whose fields are bookkeeping, not the component's own data.
        static Type StopType(Component c)
        {
            if (c is MonoBehaviour)
            {
                return typeof(MonoBehaviour);
            }
            if (c is Transform)
            {
                return typeof(Transform);
            }
            if (c is Behaviour)
            {
                return typeof(Behaviour);
            }
            return typeof(Component);
        }

        static FieldInfo[] FieldsOf(Type t)
        {
            FieldInfo[] fields;
            if (!s_fields.TryGetValue(t, out fields))
            {
                var list = new List<FieldInfo>();
                // Private fields are taken too, so their references into the hierarchy are
                // re-pointed and their lists copied; Unity's Instantiate goes through
                // serialization, which carries only public or [SerializeField] fields and leaves
                // the rest at the values a new instance starts with.
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!f.IsLiteral && !f.FieldType.IsValueType)
                    {
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_fields[t] = fields;
            }
            return fields;
        }

        // Re-maps every reference field of obj declared between its type and stop (exclusive).
        static void CopyFields(object obj, Type stop, Dictionary<object, object> map)
        {
            for (Type t = obj.GetType(); t != null && t != stop && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in FieldsOf(t))
                {
                    object value = f.GetValue(obj);
                    if (value == null)
                    {
                        continue;
                    }
                    object mapped = Remap(value, map);
                    if (!ReferenceEquals(mapped, value))
                    {
                        f.SetValue(obj, mapped);
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object || value is string || value is Delegate || value is Type || value is MemberInfo)
            {
                return value;
            }
            Type t = value.GetType();
            if (t.IsValueType || t.IsPointer)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                Type element = t.GetElementType();
                if (!element.IsValueType && element != typeof(string) && copy.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        object item = copy.GetValue(i);
                        object mappedItem = Remap(item, map);
                        if (!ReferenceEquals(item, mappedItem))
                        {
                            copy.SetValue(mappedItem, i);
                        }
                    }
                }
                return copy;
            }
            // Dictionaries, Hashtable among them, are copied here with keys and values re-pointed;
            // Unity's serialization does not carry dictionaries, so a clone there gets the field's
            // starting value instead.
            if (IsCollection(t))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(t, true);
                }
                catch (Exception)
                {
                    return value;
                }
                map[value] = copy;
                if (value is IDictionary)
                {
                    var target = (IDictionary)copy;
                    foreach (DictionaryEntry e in (IDictionary)value)
                    {
                        target[Remap(e.Key, map)] = Remap(e.Value, map);
                    }
                }
                else
                {
                    var target = (IList)copy;
                    foreach (object item in (IList)value)
                    {
                        target.Add(Remap(item, map));
                    }
                }
                return copy;
            }
            if (IsGameData(t))
            {
                object copy = s_memberwiseClone.Invoke(value, null);
                map[value] = copy;
                CopyFields(copy, typeof(object), map);
                return copy;
            }
            return value;
        }

        // List<T>, Dictionary<K,V>, ArrayList, Hashtable (and subclasses), and lists or dictionaries
        // of the game or the stand-ins (UnityScript's Array) that have a parameterless constructor.
        static bool IsCollection(Type t)
        {
            if ((typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) && !IsFramework(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                return true;
            }
            for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
            {
                if (c == typeof(ArrayList) || c == typeof(Hashtable))
                {
                    return true;
                }
                if (c.IsGenericType)
                {
                    Type d = c.GetGenericTypeDefinition();
                    if (d == typeof(List<>) || d == typeof(Dictionary<,>))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // A [Serializable] class of the game (not of the framework or the stand-ins).
        static bool IsGameData(Type t)
        {
            if (t.IsArray || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t) || typeof(Exception).IsAssignableFrom(t))
            {
                return false;
            }
            return t.Assembly != typeof(Object).Assembly && !IsFramework(t);
        }

        static bool IsFramework(Type t)
        {
            string assembly = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || assembly.StartsWith("System", StringComparison.Ordinal) || assembly.StartsWith("Microsoft", StringComparison.Ordinal);
        }
    }
}
