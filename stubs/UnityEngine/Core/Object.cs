// Stand-in for UnityEngine.Object (Unity 4): the base of everything the engine owns. Keeps a name and an
// instance id, compares equal to null once destroyed, and holds the static Destroy/Instantiate/Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a name and a sequential instance id for each object, treats a destroyed object as
    /// equal to null in ==, Equals and the bool conversion, and passes Destroy, DestroyImmediate,
    /// Instantiate and the Find calls on to the stub's Engine and Cloner.
    /// </summary>
    public class Object
    {
        static int s_nextId;

        internal int m_instanceId;
        internal bool m_destroyed;
        internal string m_name;

        public Object()
        {
            m_instanceId = ++s_nextId;
        }

        internal static int NewInstanceId()
        {
            return ++s_nextId;
        }

        // A component shares its GameObject's name, so these are overridden there.
        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        // Alive: not a null reference and not destroyed.
        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null))
            {
                return !IsAlive(b);
            }
            if (ReferenceEquals(b, null))
            {
                return !IsAlive(a);
            }
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            if (o == null)
            {
                return !IsAlive(this);
            }
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return GetName() + " (" + GetType().FullName + ")";
        }

        // Called by the core on every Object it has just made by Instantiate, after all fields were
        // copied and re-pointed. Components holding mutable state objects deep-copy them here.
        protected internal virtual void OnCloned()
        {
        }

        internal Object CloneRaw()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            if (Engine.IsAssetObject(obj) && !allowDestroyingAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (!IsAlive(go))
            {
                return;
            }
            go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = Engine.FindSceneObjects(type, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindSceneObjects(type, false);
        }
    }
}
