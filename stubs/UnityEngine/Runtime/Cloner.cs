// Stand-in for the Unity engine's Instantiate: deep copy of a hierarchy and its serialized fields, inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();
        private static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            Transform t = root.m_transform;
            t.m_localPosition = src.m_transform.position;
            t.m_localRotation = src.m_transform.rotation;
            root.m_inScene = true;
            HostLoop.s_roots.Add(root);
            HostLoop.ActiveChanged(root, false);
            return map[original];
        }

        // New objects out of the scene (no callbacks yet), components made fresh so their initialisers run.
        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.m_transform;
            var go = new GameObject(src.name, false, st is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            Transform t = go.m_transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (st is RectTransform sr)
            {
                var r = (RectTransform)t;
                r.m_anchorMin = sr.m_anchorMin;
                r.m_anchorMax = sr.m_anchorMax;
                r.m_pivot = sr.m_pivot;
                r.m_sizeDelta = sr.m_sizeDelta;
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component n = GameObject.Create(c.GetType());
                go.Attach(n);
                if (c is Behaviour b)
                {
                    ((Behaviour)n).m_enabled = b.m_enabled;
                }
                map[c] = n;
            }
            foreach (Transform child in st.m_children)
            {
                Transform ct = CopyTree(child.m_gameObject, map).m_transform;
                ct.m_parent = t;
                t.m_children.Add(ct);
            }
            return go;
        }

        // As the engine's serializer does for a new component: null serialized lists, arrays and classes are made empty.
        internal static void FillSerialized(Component c)
        {
            if (c.GetType().Assembly == s_engine)
            {
                return;
            }
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && t != typeof(string) && !typeof(Object).IsAssignableFrom(t))
                {
                    f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true));
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // Structs come back as they are, so Object references and lists inside a serializable
            // struct still point at the original's, whereas Unity's Instantiate copies and remaps
            // a struct's serialized contents like any other serialized data.
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    nl.Add(CopyValue(item, map, depth));
                }
                return nl;
            }
            if (depth >= 10)
            {
                return null;
            }
            object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // Serialized fields as Unity picks them: public or [SerializeField], not static, readonly or [NonSerialized],
        // of a serializable type; the engine's own components keep all their state.
        private static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool chosen = t.Assembly == s_engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (chosen && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return s_fields[type] = list.ToArray();
        }

        private static bool Serializable(Type t)
        {
            if (s_serializable.TryGetValue(t, out bool known))
            {
                return known;
            }
            s_serializable[t] = false;
            bool ok;
            Type element = t.IsArray ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                ok = true;
            }
            else if (element != null)
            {
                ok = (!t.IsArray || t.GetArrayRank() == 1) && !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(element);
            }
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || (t.Namespace ?? "").StartsWith("System"))
            {
                ok = false;
            }
            else
            {
                bool marked = t.IsDefined(typeof(SerializableAttribute), false);
                ok = t.IsValueType ? marked || t.Assembly == s_engine : marked && !t.IsAbstract;
            }
            return s_serializable[t] = ok;
        }
    }
}
