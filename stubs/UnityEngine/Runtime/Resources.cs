// Stand-in for the Unity engine's API (UnityEngine.Resources): registered assets, else blank art placeholders, else a prefab with the component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_made = new Dictionary<string, Object>();

        // Host API (stand-in only): what Load/LoadAll return for path. A GameObject (or a component's
        // GameObject) leaves the scene and becomes a prefab template.
        public static void Register(string path, Object asset)
        {
            s_registered[path] = asset;
            (asset as GameObject ?? (asset as Component)?.gameObject)?.MakePrefab();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_registered.TryGetValue(path, out Object asset))
            {
                return Match(asset, systemTypeInstance);
            }
            string key = systemTypeInstance.FullName + ":" + path;
            if (s_made.TryGetValue(key, out Object made) && made)
            {
                return made;
            }
            // For a path with no asset Unity's Load returns null, but this stub makes a
            // placeholder for art and component types and caches it by type and path, so later
            // loads return the same object while it is alive.
            made = Make(path, systemTypeInstance);
            if (made != null)
            {
                s_made[key] = made;
            }
            return made;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        // The registered assets at path and in the folders under it.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/') + "/";
            var list = new List<Object>();
            foreach (KeyValuePair<string, Object> kv in s_registered)
            {
                Object m = kv.Key == path || folder == "/" || kv.Key.StartsWith(folder) ? Match(kv.Value, systemTypeInstance) : null;
                if (m != null)
                {
                    list.Add(m);
                }
            }
            return list.ToArray();
        }

        private static Object Match(Object asset, Type type)
        {
            if (!asset)
            {
                return null;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null)
            {
                return null;
            }
            return type == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        private static Object Make(string path, Type type)
        {
            Type art = type == typeof(Texture) ? typeof(Texture2D)
                : type == typeof(Texture2D) || type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material) ? type : null;
            if (art != null)
            {
                var o = (Object)Activator.CreateInstance(art, true);
                o.name = path;
                return o;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var go = new GameObject(path, false, type == typeof(RectTransform));
                return go.AddComponent(type);
            }
            return null;
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_made.Clear();
        }
    }
}
