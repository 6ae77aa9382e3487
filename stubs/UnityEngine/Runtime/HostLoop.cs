// Stand-in for the Unity engine's player loop: the frame loop the host drives (the stand-in's own API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Host API (stand-in only)
    public static class HostLoop
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public float rate;
        }

        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        internal static bool s_creating;
        private static bool s_quit;

        // Raised by Reset() so other stand-ins can put their own state back (AudioListener's volume).
        public static event Action Resetting;

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.ProcessPending();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    mb.CallMessage("Start", null, false);
                }
            }
            // Only Start and Update are sent here; this stub's frame has no FixedUpdate or
            // LateUpdate pass, which Unity's player loop runs every frame.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.CallMessage("Update", null, false);
                }
            }
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.Ready)
                {
                    c.Step();
                }
            }
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (Time.time >= i.due && s_invokes.Contains(i))
                {
                    if (i.rate > 0f)
                    {
                        i.due += i.rate;
                    }
                    else
                    {
                        s_invokes.Remove(i);
                    }
                    i.owner.CallMessage(i.name, null, false);
                }
            }
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && c.m_wait is WaitForEndOfFrame)
                {
                    c.Step();
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
            ProcessDestroys();
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f, float deltaTime = 1f / 60f)
        {
            for (float t = 0f; !done(); t += deltaTime)
            {
                if (t >= maxSeconds - 1e-4f)
                {
                    return false;
                }
                Frame(deltaTime);
            }
            return true;
        }

        // The player quits: OnApplicationQuit on every live script, preferences saved.
        public static void Quit()
        {
            if (s_quit)
            {
                return;
            }
            s_quit = true;
            // After OnApplicationQuit and the save, this stub leaves every object alive and sends
            // nothing more, unlike Unity, which goes on to disable and destroy the scene's
            // objects.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.IsAlive)
                {
                    mb.CallMessage("OnApplicationQuit", null, false);
                }
            }
            PlayerPrefs.Save();
        }

        // A fresh player: every object gone without callbacks, engine state back to defaults.
        public static void Reset()
        {
            Object.DestroyAllForReset();
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_quit = false;
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1080, 1920, true);
            Application.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Resetting?.Invoke();
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                List<KeyValuePair<Object, float>> due = s_destroys.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0)
                {
                    return;
                }
                s_destroys.RemoveAll(p => p.Value <= Time.time);
                foreach (KeyValuePair<Object, float> p in due)
                {
                    Object.DestroyImmediate(p.Key, true);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (ReferenceEquals(c.m_owner, owner) && !c.m_done && which(c))
                {
                    c.Stop();
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                (c as MonoBehaviour)?.Activate();
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf && child.m_gameObject.activeInHierarchy)
                {
                    Activate(child.m_gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                (c as MonoBehaviour)?.Deactivate();
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    Deactivate(child.m_gameObject);
                }
            }
        }

        // The scene's active objects, depth first in hierarchy order.
        internal static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
            {
                Walk(root, list);
            }
            return list;
        }

        private static void Walk(GameObject go, List<GameObject> list)
        {
            if (!go.m_destroyed && go.m_activeSelf)
            {
                list.Add(go);
                foreach (Transform child in go.m_transform.m_children)
                {
                    Walk(child.m_gameObject, list);
                }
            }
        }
    }
}
