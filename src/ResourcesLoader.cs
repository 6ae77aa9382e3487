using UnityEngine;
using System.Collections;

public class ResourcesLoader : MonoBehaviour
{
    public static ResourcesLoader Instance;

    public static string STREAMING_ASSET_PATH
    {
        get
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return "file://" + Application.streamingAssetsPath + "/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            else
            {
                return "file://" + Application.streamingAssetsPath + "/";
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public static UnityEngine.Object loadResources(string resName)
    {
        return Resources.Load(resName);
    }

    public static UnityEngine.Object[] loadAllResource(string resFullName)
    {
        return Resources.LoadAll(resFullName);
    }

    public void loadStreamingAssets<T>(string resFullName, System.Action<Object> callBack, AnchorPos anchor = AnchorPos.center)
    {
        // Sprite requests get a .png extension if it is missing, so "ui/icon" becomes
        // "ui/icon.png"; other types use the name as given.
        if (typeof(Sprite) == typeof(T) && !resFullName.EndsWith(".png"))
        {
            resFullName += ".png";
        }
        StartCoroutine(LoadAssets<T>(resFullName, callBack, anchor));
    }

    IEnumerator LoadAssets<T>(string resFullName, System.Action<UnityEngine.Object> callBack, AnchorPos anchor = AnchorPos.center)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(STREAMING_ASSET_PATH);
        sb.Append(resFullName);

        WWW www = new WWW(sb.ToString());
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            if (typeof(Texture2D) == typeof(T))
            {
                if (callBack != null)
                {
                    callBack(www.textureNonReadable);
                }
            }
            else if (typeof(Sprite) == typeof(T))
            {
                var texture = www.texture;
                texture.wrapMode = TextureWrapMode.Clamp;
                texture.filterMode = FilterMode.Bilinear;
                texture.anisoLevel = 4;
                var pivot = Vector2.one * 0.5f;
                // The pivot is the centre unless anchor is bottom, which moves it to the bottom
                // middle; the sprite is built at 100 pixels per unit.
                switch (anchor)
                {
                    case AnchorPos.bottom:
                        pivot = new Vector2(0.5f, 0f);
                        break;
                }

                var sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot, 100);
                if (callBack != null)
                {
                    callBack(sp);
                }
            }
        }
        else
        {
            // A failed load still calls back, with null. A successful load of any type other than
            // Texture2D or Sprite never calls back.
            if (callBack != null)
            {
                callBack(null);
            }
        }
        www.Dispose();
    }
}
