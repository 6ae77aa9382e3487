// Stand-in for the Unity engine's API (UnityEngine.Transform, UnityException): hierarchy and local/world TRS through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children.");
                return;
            }
            GameObject go = m_gameObject;
            bool was = go.activeInHierarchy;
            bool inScene = root.m_gameObject.m_inScene;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                HostLoop.s_roots.Remove(go);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            else
            {
                go.m_inScene = inScene;
                if (inScene)
                {
                    HostLoop.s_roots.Add(go);
                }
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = parent == null ? ws : Divide(ws, parent.lossyScale);
            }
            HostLoop.ActiveChanged(go, was);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_children[index];
        }

        // Finds a child by name or path ("a/b"), active or not.
        public Transform Find(string n)
        {
            return FindPath(n.Split('/'), 0, false);
        }

        internal Transform FindPath(string[] parts, int start, bool activeOnly)
        {
            Transform t = this;
            for (int i = start; i < parts.Length && t != null; i++)
            {
                t = t.m_children.Find(c => c.name == parts[i] && (!activeOnly || c.m_gameObject.m_activeSelf));
            }
            return t;
        }

        private List<Transform> Siblings
        {
            get
            {
                if (m_parent != null)
                {
                    return m_parent.m_children;
                }
                return m_gameObject.m_inScene ? HostLoop.s_roots.ConvertAll(g => g.m_transform) : new List<Transform> { this };
            }
        }

        public int GetSiblingIndex()
        {
            return Siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(System.Math.Max(0, System.Math.Min(index, m_parent.m_children.Count)), this);
            }
            else if (m_gameObject.m_inScene)
            {
                HostLoop.s_roots.Remove(m_gameObject);
                HostLoop.s_roots.Insert(System.Math.Max(0, System.Math.Min(index, HostLoop.s_roots.Count)), m_gameObject);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// This stub enumerates a copy of the children, so a foreach does not see children added or
        /// removed during the loop. Unity's enumerator reads the children live by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
