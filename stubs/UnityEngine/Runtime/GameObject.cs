// Stand-in for the Unity engine's API (UnityEngine.GameObject, SendMessageOptions): components, activation, tags, Find, messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        internal bool m_dontDestroy;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            Attach(m_transform);
            m_inScene = inScene;
            if (inScene)
            {
                HostLoop.s_roots.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the project's tag list.
            set { m_tag = value; }
        }

        /// <summary>
        /// Any int is stored here, while Unity only allows layers 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && !m_destroyed && (m_transform.m_parent != null ? m_transform.m_parent.m_gameObject.activeInHierarchy : m_inScene); }
        }

        // Active through its parents, whether in the scene or in a prefab.
        internal bool ActiveChain
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.ActiveChain); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            HostLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform))
                {
                    UseRectTransform();
                }
                return m_transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added.");
                return null;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            Component c = Create(componentType);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Activate();
            }
            return c;
        }

        internal static Component Create(Type type)
        {
            HostLoop.s_creating = true;
            try
            {
                // A script with no parameterless constructor is made without running one of its own.
                Type b = type;
                while (Ctor(b) == null)
                {
                    b = b.BaseType;
                }
                var c = (Component)(b == type ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
                if (b != type)
                {
                    Ctor(b).Invoke(c, null);
                }
                Cloner.FillSerialized(c);
                return c;
            }
            finally
            {
                HostLoop.s_creating = false;
            }
        }

        private static ConstructorInfo Ctor(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        private void UseRectTransform()
        {
            Transform old = m_transform;
            var rt = new RectTransform();
            rt.m_gameObject = this;
            rt.m_parent = old.m_parent;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_children.AddRange(old.m_children);
            foreach (Transform child in rt.m_children)
            {
                child.m_parent = rt;
            }
            if (old.m_parent != null)
            {
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            }
            m_components[0] = rt;
            m_transform = rt;
            old.m_destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t && c.IsAlive)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && c.IsAlive)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(this, list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain)
            {
                Collect(this, list, includeInactive, false);
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.ActiveChain)
                {
                    T c = t.m_gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool selfOnly)
        {
            foreach (Component c in go.m_components)
            {
                if (c is T t && c.IsAlive)
                {
                    list.Add(t);
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                if (includeInactive || child.m_gameObject.m_activeSelf)
                {
                    Collect(child.m_gameObject, list, includeInactive, false);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null || !name.Contains("/"))
            {
                foreach (GameObject go in HostLoop.SceneObjects())
                {
                    if (go.name == name)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            IEnumerable<GameObject> starts = rooted ? HostLoop.s_roots.ToArray() : HostLoop.SceneObjects();
            foreach (GameObject start in starts)
            {
                if (start.activeInHierarchy && start.name == parts[0])
                {
                    Transform t = start.m_transform.FindPath(parts, 1, true);
                    if (t != null)
                    {
                        return t.m_gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }
            // An undefined tag gives an empty array (and null from the single-object finders) in
            // this stub, unlike Unity, which throws.
            return HostLoop.SceneObjects().FindAll(go => go.m_tag == tag).ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Require(Deliver(methodName, value), methodName, options);
        }

        private void Require(bool delivered, string methodName, SendMessageOptions options)
        {
            if (!delivered && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls methodName on every script of this object (messages are not sent to inactive objects).
        private bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool any = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.IsAlive)
                {
                    any |= mb.CallMessage(methodName, value, true);
                }
            }
            return any;
        }

        // Turns a scene object into a prefab template: out of the scene, no more callbacks.
        internal void MakePrefab()
        {
            if (m_transform.m_parent == null && !m_inScene)
            {
                return;
            }
            bool was = activeInHierarchy;
            if (m_transform.m_parent != null)
            {
                m_transform.m_parent.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
            HostLoop.s_roots.Remove(this);
            m_inScene = false;
            HostLoop.ActiveChanged(this, was);
        }

        internal void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                HostLoop.Deactivate(this);
            }
            Kill(this);
            Transform p = m_transform.m_parent;
            if (p != null)
            {
                p.m_children.Remove(m_transform);
            }
            else
            {
                HostLoop.s_roots.Remove(this);
            }
        }

        private static void Kill(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    mb.Dispose();
                }
                c.m_destroyed = true;
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                Kill(child.m_gameObject);
            }
            go.m_destroyed = true;
        }
    }
}
