// Stand-in for UnityEngine.Component (Unity 4): something attached to a GameObject. Forwards the
// GameObject's lookups, messages and shortcut properties.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        // Set by GameObject.AddComponent while the component's constructor runs, so that a constructor
        // body can already reach its gameObject.
        [ThreadStatic] internal static GameObject s_constructingFor;

        internal GameObject m_gameObject;
        internal bool m_awoken;

        public Component()
        {
            m_gameObject = s_constructingFor;
            s_constructingFor = null;
        }

        internal override string GetName()
        {
            return ReferenceEquals(m_gameObject, null) ? m_name : m_gameObject.m_name;
        }

        internal override void SetName(string value)
        {
            if (ReferenceEquals(m_gameObject, null))
            {
                m_name = value;
            }
            else
            {
                m_gameObject.m_name = value;
            }
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.transform; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        /// <summary>
        /// Of the Unity 4 shortcut properties, this stub offers only collider, rigidbody and
        /// renderer. Unity's Component also has others, such as camera, light, audio and animation.
        /// </summary>
        public Collider collider { get { return m_gameObject.collider; } }
        public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_gameObject.GetComponentInChildren(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return m_gameObject.GetComponentsInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName)
        {
            m_gameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }
    }

    // Stand-in for UnityEngine.Behaviour (Unity 4): a component that can be switched on and off.
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (!ReferenceEquals(mb, null))
                {
                    Engine.EnabledChanged(mb);
                }
            }
        }
    }
}
