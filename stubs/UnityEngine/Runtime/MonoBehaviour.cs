// Stand-in for the Unity engine's API (UnityEngine.MonoBehaviour): messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        internal bool m_awoken;
        internal bool m_enableCalled;
        internal bool m_started;

        public MonoBehaviour()
        {
            if (!HostLoop.s_creating)
            {
                Debug.LogWarning("You are trying to create a MonoBehaviour using the 'new' keyword. This is not allowed. MonoBehaviours can only be added using AddComponent().");
            }
            HostLoop.s_creating = false;
        }

        // Awake (once) and OnEnable when the object is active in the scene.
        internal void Activate()
        {
            if (!IsAlive || !m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (!m_awoken)
            {
                m_awoken = true;
                HostLoop.s_behaviours.Add(this);
                CallMessage("Awake", null, false);
            }
            if (m_enabled && !m_enableCalled && IsAlive && m_gameObject.activeInHierarchy)
            {
                m_enableCalled = true;
                CallMessage("OnEnable", null, false);
            }
        }

        // The object leaves the active hierarchy: OnDisable, and its coroutines end.
        internal void Deactivate()
        {
            if (m_enableCalled)
            {
                m_enableCalled = false;
                CallMessage("OnDisable", null, false);
            }
            HostLoop.StopCoroutines(this, c => true);
        }

        internal void Dispose()
        {
            if (m_awoken)
            {
                CallMessage("OnDestroy", null, false);
            }
            HostLoop.StopCoroutines(this, c => true);
            CancelInvoke();
            m_destroyed = true;
        }

        internal override void EnabledChanged()
        {
            if (!IsAlive || !m_awoken || !m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (m_enabled && !m_enableCalled)
            {
                m_enableCalled = true;
                CallMessage("OnEnable", null, false);
            }
            else if (!m_enabled && m_enableCalled)
            {
                m_enableCalled = false;
                CallMessage("OnDisable", null, false);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object value, bool withValue)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (!s_methods.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                s_methods[key] = found = list.ToArray();
            }
            if (withValue)
            {
                foreach (MethodInfo m in found)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return Array.Find(found, m => m.GetParameters().Length == 0);
        }

        // Calls a message method (any access) by name; Start may be a coroutine. False when there is none.
        internal bool CallMessage(string name, object value, bool withValue)
        {
            MethodInfo m = FindMethod(GetType(), name, value, withValue);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (name == "Start" && result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
            }
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return Begin(routine);
        }

        private Coroutine Begin(IEnumerator routine)
        {
            if (!IsAlive || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (IsAlive ? name : "null") + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            HostLoop.s_coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            HostLoop.StopCoroutines(this, c => c.m_root == routine);
        }

        public void StopAllCoroutines()
        {
            HostLoop.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (FindMethod(GetType(), methodName, null, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            HostLoop.s_invokes.Add(new HostLoop.Invocation { owner = this, name = methodName, due = Time.time + Math.Max(0f, time), rate = repeatRate });
        }

        public void CancelInvoke()
        {
            HostLoop.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
