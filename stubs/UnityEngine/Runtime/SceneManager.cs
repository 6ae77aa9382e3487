// Stand-in for the Unity engine's API (UnityEngine.SceneManagement): scenes by build order; a load destroys roots not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        private sealed class Pending
        {
            public AsyncOperation op;
            public Scene scene;
            public LoadSceneMode mode;
        }

        private static string[] s_buildOrder = new string[0];
        private static Scene s_active = new Scene("", -1);
        private static readonly List<Pending> s_pending = new List<Pending>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Host API (stand-in only): the scenes of the build; the active scene becomes names[0].
        public static void SetBuildOrder(params string[] names)
        {
            s_buildOrder = (string[])names.Clone();
            s_active = names.Length > 0 ? new Scene(names[0], 0) : new Scene("", -1);
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Unity also accepts a scene's full path here, but this stub only finds a name that
            // appears exactly in the build order list.
            return Queue(sceneName, Array.IndexOf(s_buildOrder, sceneName), mode);
        }

        private static AsyncOperation Queue(string name, int index, LoadSceneMode mode)
        {
            if (name == null || index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var p = new Pending { op = new AsyncOperation(), scene = new Scene(name, index), mode = mode };
            s_pending.Add(p);
            return p.op;
        }

        // At the start of a frame: loads the queued scenes in order while their activation is allowed.
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                Pending p = s_pending[0];
                if (!p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f;
                    return;
                }
                s_pending.RemoveAt(0);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject root in HostLoop.s_roots.ToArray())
                    {
                        if (!root.m_dontDestroy)
                        {
                            root.DestroyNow();
                        }
                    }
                    s_active = p.scene;
                }
                p.op.Complete();
                if (sceneLoaded != null)
                {
                    foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                    {
                        try
                        {
                            handler(p.scene, p.mode);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
        }

        internal static void Reset()
        {
            s_buildOrder = new string[0];
            s_active = new Scene("", -1);
            s_pending.Clear();
            sceneLoaded = null;
        }
    }
}
