using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene and prefab content the game expects but that is not written: built in code for a test.
public static class Content
{
    public static readonly string[] PainterLayers =
    {
        "brows", "blusher", "eyeLash", "eyeLine", "facePaint", "lipstick", "lipstickDiy1", "lipstickDiy2", "lipstickDiy3",
        "hairHead", "hairBack", "eyeShadow", "eyeShadowDiy1", "eyeShadowDiy2", "eyeShadowDiy3", "eyeShadowDiy4"
    };

    public static readonly string[] ClothSlots =
    {
        "puplis", "dress1Obj/top", "dress1Obj/bottom", "dress2Obj/onePieces", "dress2Obj/oneBPieces", "dress3Obj/swim",
        "dress4Obj/sport", "jacket", "jacket/jw", "headWear", "headBWear", "earingLeft", "earingRight", "shoes", "necklace",
        "bracelet", "bag"
    };

    public static Transform Canvas()
    {
        var go = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        go.tag = "Canvas";
        return go.transform;
    }

    public static Camera MainCamera()
    {
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    // The object at a path such as "/MakeUpView/CaracterObj", made with the parents it lacks.
    public static Transform Path(string path, Transform parent = null)
    {
        foreach (string name in path.Trim('/').Split('/'))
        {
            Transform found = parent != null ? parent.Find(name) : GameObject.Find("/" + name)?.transform;
            parent = found != null ? found : Child(name, parent);
        }
        return parent;
    }

    public static Transform Child(string name, Transform parent)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        return t;
    }

    public static RectTransform Ui(string name, Transform parent = null)
    {
        var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        t.SetParent(parent, false);
        return t;
    }

    public static RectTransform Prefab(string path)
    {
        var t = Ui(path);
        Resources.Register(path, t.gameObject);
        return t;
    }

    // Adds T to root and gives each public object field still empty a child of that name, as a prefab's inspector would.
    public static T Build<T>(Transform root) where T : Component
    {
        var c = root.gameObject.AddComponent<T>();
        foreach (var f in typeof(T).GetFields().Where(f => !f.IsStatic && f.GetValue(c) == null
            && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))))
        {
            var child = Ui(f.Name, root);
            f.SetValue(c, f.FieldType == typeof(GameObject) ? child.gameObject
                : typeof(Transform).IsAssignableFrom(f.FieldType) ? child : (object)child.gameObject.AddComponent(f.FieldType));
        }
        return c;
    }

    public static string SceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent).gameObject.AddComponent<T>();
    }

    // A button on c that calls a, as the prefab's inspector binds it.
    public static void Wire(Component c, UnityAction a)
    {
        c.gameObject.AddComponent<Button>().onClick.AddListener(a);
    }

    // A blank PNG of the given size under the streaming assets, where the pages load their art.
    public static void Png(string path, int w = 16, int h = 16)
    {
        string file = System.IO.Path.Combine(Application.streamingAssetsPath, path);
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
        File.WriteAllBytes(file, new Texture2D(w, h).EncodeToPNG());
    }

    public static void Click(Component c)
    {
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public static Sprite Sprite(Color color, int size = 32)
    {
        var tex = new Texture2D(size, size);
        tex.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
        tex.Apply();
        return UnityEngine.Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100f);
    }

    // A character prefab p1..p4: each makeup layer a painter over a skin-coloured sprite, each cloth slot a sprite.
    public static GameObject Character(string path)
    {
        var root = new GameObject(path);
        foreach (string layer in PainterLayers)
        {
            var t = Path(layer, root.transform);
            t.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(new Color(0.9f, 0.7f, 0.6f));
            t.gameObject.AddComponent<RenderTexturePainter>();
        }
        foreach (string slot in ClothSlots)
        {
            Path(slot, root.transform).gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(Color.white, 4);
        }
        Resources.Register(path, root);
        return root;
    }
}
