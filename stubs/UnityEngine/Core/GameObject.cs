// Stand-in for UnityEngine.GameObject (Unity 4): a named, tagged, layered object in the scene holding a
// Transform and other components. Active state, component lookup, messages by reflection, and the
// static Find calls (active scene objects only; assets registered with Engine.MarkAsset are skipped).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal string m_tag = "Untagged";
        internal int m_layer;
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal bool m_dontDestroyOnLoad;
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.RegisterGameObject(this);
            Engine.ComponentAdded(m_transform);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public int layer
        {
            get { return m_layer; }
            // Any int is stored as the layer here, while Unity logs an error for a layer outside 0
            // to 31.
            set { m_layer = value; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any non-empty string is accepted as a tag here, and null or empty becomes Untagged;
            // Unity rejects a tag that is not defined in its tag manager.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; ; )
                {
                    if (!g.m_activeSelf)
                    {
                        return false;
                    }
                    Transform p = g.m_transform.m_parent;
                    if (ReferenceEquals(p, null))
                    {
                        return true;
                    }
                    g = p.m_gameObject;
                }
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            Engine.ChangeActive(this, () => m_activeSelf = value);
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.ChangeActive(this, () =>
            {
                foreach (GameObject g in Subtree())
                {
                    g.m_activeSelf = state;
                }
            });
        }

        // This object and every descendant, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.AddSubtree(list);
            }
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + (componentType == null ? "null" : componentType.Name));
                return null;
            }
            if (componentType == typeof(Transform))
            {
                Debug.LogError("A GameObject has exactly one Transform.");
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by each RequireComponent is added here; Unity also
                // adds the second and third types an attribute can name.
                if (rc.m_Type0 != null && rc.m_Type0 != componentType && GetComponent(rc.m_Type0) == null)
                {
                    AddComponent(rc.m_Type0);
                }
            }
            Component c;
            GameObject saved = Component.s_constructingFor;
            Component.s_constructingFor = this;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            finally
            {
                Component.s_constructingFor = saved;
            }
            // As Unity's serializer does for a script's public fields: arrays, lists and strings
            // start empty rather than null.
            if (c is MonoBehaviour)
            {
                foreach (FieldInfo f in componentType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type t = f.FieldType;
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null)
                        continue;
                    if (t.IsArray)
                        f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t == typeof(string))
                        f.SetValue(c, "");
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(c, Activator.CreateInstance(t));
                }
            }
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in m_components)
            {
                T t = c as T;
                if (t != null && !c.m_destroyed)
                {
                    return t;
                }
            }
            return null;
        }

        // By the component's class name.
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                Type t = c.GetType();
                if ((t.Name == type || t.FullName == type) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            Collect(type, list);
            return MakeArray(type, list);
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject g in Subtree())
            {
                if (g.activeInHierarchy)
                {
                    Component c = g.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            foreach (GameObject g in Subtree())
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    g.Collect(type, list);
                }
            }
            return MakeArray(type, list);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return ToTyped<T>(new List<Component>(GetComponentsInChildren(typeof(T), includeInactive)));
        }

        void Collect(Type type, List<Component> list)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    list.Add(c);
                }
            }
        }

        // An array of the asked type (so a caller may cast it to that type's array), as in Unity.
        static Component[] MakeArray(Type type, List<Component> list)
        {
            Component[] array = typeof(Component).IsAssignableFrom(type) ? (Component[])Array.CreateInstance(type, list.Count) : new Component[list.Count];
            list.CopyTo(array);
            return array;
        }

        static T[] ToTyped<T>(List<Component> list) where T : Component
        {
            var array = new T[list.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = (T)list[i];
            }
            return array;
        }

        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        // Calls the method on every MonoBehaviour of this object (enabled or not) that has it;
        // a coroutine method is started. Inactive objects get nothing.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal bool Deliver(string methodName, object value)
        {
            bool received = false;
            Component[] list = m_components.ToArray();
            foreach (Component c in list)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && !mb.m_destroyed && Messages.Send(mb, methodName, value))
                {
                    received = true;
                }
            }
            return received;
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in Subtree())
            {
                if (g.activeInHierarchy && g.Deliver(methodName, parameter))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // By name, or by a path "a/b/c" from a root object ("/a" only matches a root). Active only.
        public static GameObject Find(string name)
        {
            return Engine.FindGameObject(name);
        }
    }
}
