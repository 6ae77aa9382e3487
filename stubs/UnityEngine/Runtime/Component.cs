// Stand-in for the Unity engine's API (UnityEngine.Component, Behaviour): what is attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        internal override bool IsAlive
        {
            get { return !m_destroyed && m_gameObject != null; }
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject != null ? m_gameObject.m_transform : null; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        internal void DestroyNow()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (this is MonoBehaviour mb)
            {
                mb.Deactivate();
                mb.Dispose();
            }
            m_gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && IsAlive && m_gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// In this stub a Behaviour that does not override this does nothing when enabled changes
        /// except store the flag, unlike Unity, where disabling a built-in Behaviour stops its
        /// engine work.
        /// </summary>
        internal virtual void EnabledChanged()
        {
        }
    }
}
