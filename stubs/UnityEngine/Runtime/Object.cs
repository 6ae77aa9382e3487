// Stand-in for the Unity engine's API (UnityEngine.Object): names, ids, destroy-is-null, Destroy, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private static readonly List<WeakReference<Object>> s_all = new List<WeakReference<Object>>();
        private static int s_compactAt = 1024;

        private int m_id;
        private string m_name = "";
        internal bool m_destroyed;

        public Object()
        {
            m_id = ++s_nextId;
            s_all.Add(new WeakReference<Object>(this));
            if (s_all.Count >= s_compactAt)
            {
                s_all.RemoveAll(w => !w.TryGetTarget(out _));
                s_compactAt = Math.Max(1024, s_all.Count * 2);
            }
        }

        public string name
        {
            get { Component c = this as Component; return c != null && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
            set { Component c = this as Component; if (c != null && c.m_gameObject != null) { c.m_gameObject.name = value; } else { m_name = value; } }
        }

        internal virtual bool IsAlive
        {
            get { return !m_destroyed; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.IsAlive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other == null ? IsNull(this) : other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                HostLoop.s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, whereas Unity refuses to
        /// destroy an asset through DestroyImmediate unless it is true and logs an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyNow();
            }
            else if (obj is Component c)
            {
                c.DestroyNow();
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_dontDestroy = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        // Objects of the scene on active GameObjects: the GameObjects themselves or their components.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in HostLoop.SceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_id = ++s_nextId;
            s_all.Add(new WeakReference<Object>(copy));
            return copy;
        }

        internal static void DestroyAllForReset()
        {
            foreach (WeakReference<Object> w in s_all)
            {
                if (w.TryGetTarget(out Object o))
                {
                    o.m_destroyed = true;
                }
            }
            s_all.Clear();
        }
    }
}
