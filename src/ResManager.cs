using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's art from streaming assets and keeps it until the page that asked for it goes
/// away.
/// </summary>
public class ResManager : MonoBehaviour
{
    public enum AssetType
    {
        Texture2D
    }

    public enum AssetPath
    {
        StreamingAssets
    }

    [Serializable]
    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        /// <summary>
        /// A cached asset is loaded once and kept through DisposeAll.
        /// </summary>
        public bool cached;
        public Texture2D texture;

        public Asset()
        {
        }

        public Asset(string url, AssetType type, AssetPath path = AssetPath.StreamingAssets, bool cached = false)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.cached = cached;
        }
    }

    private static ResManager m_instance;

    public static ResManager Instance
    {
        get
        {
            if (!m_instance)
            {
                var go = new GameObject("[ResManager]");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<ResManager>();
            }
            return m_instance;
        }
    }

    public static string streamingAssetPath
    {
        get { return ResourcesLoader.STREAMING_ASSET_PATH; }
    }

    private readonly Dictionary<string, Texture2D> m_cached = new Dictionary<string, Texture2D>();
    private readonly List<Texture2D> m_loaded = new List<Texture2D>();

    /// <summary>
    /// Loads every asset, then calls onLoaded once with the array; an asset that fails keeps a
    /// null texture.
    /// </summary>
    public void LoadGroup(Asset[] assets, Action<Asset[]> onLoaded)
    {
        StartCoroutine(LoadAll(assets, onLoaded));
    }

    /// <summary>
    /// Loads one asset and calls onLoaded with it (texture filled), or onLoadFailed when the file
    /// cannot be read.
    /// </summary>
    public void LoadAsset(Asset asset, Action<Asset> onLoaded, Action<Asset> onLoadFailed)
    {
        StartCoroutine(Load(asset, onLoaded, onLoadFailed));
    }

    /// <summary>
    /// Destroys every texture loaded so far that is not cached.
    /// </summary>
    public void DisposeAll()
    {
        foreach (var texture in m_loaded)
        {
            Destroy(texture);
        }
        m_loaded.Clear();
    }

    IEnumerator LoadAll(Asset[] assets, Action<Asset[]> onLoaded)
    {
        foreach (var asset in assets)
        {
            yield return Load(asset, null, null);
        }
        if (onLoaded != null)
        {
            onLoaded(assets);
        }
    }

    IEnumerator Load(Asset asset, Action<Asset> onLoaded, Action<Asset> onLoadFailed)
    {
        Texture2D texture;
        if (!m_cached.TryGetValue(asset.url, out texture) || !texture)
        {
            var www = new WWW(streamingAssetPath + asset.url);
            yield return www;
            texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
            www.Dispose();
            if (texture)
            {
                if (asset.cached)
                {
                    m_cached[asset.url] = texture;
                }
                else
                {
                    m_loaded.Add(texture);
                }
            }
        }
        asset.texture = texture;
        if (texture)
        {
            if (onLoaded != null)
            {
                onLoaded(asset);
            }
        }
        else if (onLoadFailed != null)
        {
            onLoadFailed(asset);
        }
    }
}
