/*
 * Drives the photo, popup, button, scroll, loader, more-games and show-time UI code against a
 * scripted host. Each test builds its objects by hand, advances time with HostLoop.Frame and
 * HostLoop.Run, then checks scale, alpha, active state, written files and SDK alerts. The
 * constructor subscribes to Unity's log callback so share calls can be checked through the lines
 * they log, and Dispose removes that handler before the base teardown. Add and Prefab build
 * hierarchies from slash paths, and Press sends a pointer-down to a target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Content;
using Object = UnityEngine.Object;

public class PhotoAndUiTests : GameTest
{
    /// <summary>
    /// Text of every log message since construction or since the last Shared call, which clears it.
    /// </summary>
    readonly List<string> logs = new List<string>();

    public PhotoAndUiTests()
    {
        // Subscribing in the constructor captures messages logged while a test is still setting up
        // its objects.
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    public override void Dispose()
    {
        // Unsubscribing first keeps the static event from holding this instance and filling its
        // list after the test ends.
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    /// <summary>
    /// Counts clicks in hits and pointer-downs in downs on one button. Hit is registered twice, the
    /// second time with "none", yet the button test expects one hit per press.
    /// </summary>
    class Panel : UIManager
    {
        public Transform btn;
        public int hits, downs;

        void Hit()
        {
            hits++;
        }

        protected override void addListener()
        {
            AddButtonClick(btn, Hit);
            AddButtonClick(btn, Hit, "none");
            onTransAction(btn, e => downs++, EventTriggerType.PointerDown);
        }

        /// <summary>
        /// The button test expects presses made while the panel's object is inactive to change
        /// neither counter.
        /// </summary>
        protected override void removeListener()
        {
            removeButtonClick(btn, Hit);
            removeTransAction(btn);
        }
    }

    /// <summary>
    /// Opens the popup registered under "Pop" and hands it the callback, which the popup test
    /// expects to run after CAMERA_END.
    /// </summary>
    class Pop : PopUpUIManager
    {
        public static void Open(Action cb)
        {
            Show("Pop", cb);
        }
    }

    /// <summary>
    /// Walks path one segment at a time, reusing a child of that name or creating it, and adds the
    /// components only to the last node. For example, "PopUp/Mask/Photo" under a root that already
    /// has PopUp creates Mask and Photo and gives components only to Photo.
    /// </summary>
    static GameObject Add(Transform root, string path, params Type[] types)
    {
        var t = root;
        foreach (var n in path.Split('/'))
        {
            var c = t.Find(n);
            if (c == null)
            {
                c = new GameObject(n).transform;
                // Passing false keeps the new child's local position, rotation and scale at their
                // defaults instead of offsetting them against the parent's world transform.
                c.SetParent(t, false);
            }
            t = c;
        }
        foreach (var type in types)
        {
            t.gameObject.AddComponent(type);
        }
        return t.gameObject;
    }

    /// <summary>
    /// Registers the root with Resources under path so code that loads by that path gets it, and
    /// adds the Mask image whose alpha the popup test reads.
    /// </summary>
    static GameObject Prefab(string path)
    {
        var root = new GameObject(path);
        Resources.Register(path, root);
        root.AddComponent<Canvas>();
        Add(root.transform, "Mask", typeof(Image));
        return root;
    }

    /// <summary>
    /// Sends only pointer-down, not a click. With a path it targets that descendant, and a path
    /// that Find cannot resolve returns null and throws on .gameObject.
    /// </summary>
    static void Press(Transform t, string path = null)
    {
        ExecuteEvents.Execute((path == null ? t : t.Find(path)).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
    }

    /// <summary>
    /// Expects a log line shaped "Share to &lt;target&gt;: &lt;text&gt; [&lt;path&gt;]" plus the
    /// matching SDK alert, then clears logs so the next check cannot pass on an older line.
    /// </summary>
    void Shared(string target, string text, string path)
    {
        Assert.Contains("Share to " + target + ": " + text + " [" + path + "]", logs);
        Assert.Equal("Successefully shared.", PluginManager.Instance.internalSDk.LastAlert);
        logs.Clear();
    }

    [Fact]
    public void Camera_button_captures_the_screen_then_saves_and_shares_the_photo()
    {
        Application.SetPlatform(RuntimePlatform.Android);
        // The 64x48 screen sets the capture size: the photo texture below is expected to be 64
        // wide.
        Screen.SetResolution(64, 48, false);
        var canvas = Canvas().gameObject;
        // Hud starts active and Off inactive. The capture is expected to hide Hud for a frame and
        // reactivate it, while Off stays inactive.
        var hud = Add(canvas.transform, "Hud");
        Add(canvas.transform, "Off").SetActive(false);
        var root = Prefab("TakePhoto");
        Add(root.transform, "Logo");
        Add(root.transform, "PopUp/ios");
        Add(root.transform, "PopUp/Mask/Photo", typeof(RawImage), typeof(AspectRatioFitter));
        Add(root.transform, "PopUp/Mask/Rect", typeof(AspectRatioFitter));
        foreach (var n in new[] { "Close", "android/Share", "android/Contact", "android/Save", "android/Facebook" })
        {
            Add(root.transform, "PopUp/" + n, typeof(Button));
        }
        root.AddComponent<TakePhoto>();
        var events = new List<string>();
        Messenger.AddListener("CAMERA_START", () => events.Add("start"));
        Messenger.AddListener("CAMERA_END", () => events.Add("end"));

        // The camera button is expected to create the registered TakePhoto prefab, which
        // FindObjectOfType then locates.
        new GameObject("Bar").AddComponent<CommUIButtonController>().OnClickCameraButton();
        var photo = Object.FindObjectOfType<TakePhoto>().transform;
        HostLoop.Frame();
        Assert.False(hud.activeSelf);
        HostLoop.Run(1f);
        Assert.True(hud.activeSelf);
        Assert.False(canvas.transform.Find("Off").gameObject.activeSelf);
        Assert.Equal(Vector3.one, photo.Find("PopUp").localScale);
        Assert.Equal(64, photo.Find("PopUp/Mask/Photo").GetComponent<RawImage>().texture.width);
        var file = Application.persistentDataPath + "/screenshot.jpg";
        var jpg = File.ReadAllBytes(file);
        Assert.NotEmpty(jpg);

        // Both Facebook and Share are expected to post to Facebook. Contact posts to Email with a
        // title and the message joined by " / ".
        Press(photo, "PopUp/android/Facebook");
        Shared("Facebook", "What a crazy school day!", file);
        Press(photo, "PopUp/android/Share");
        Shared("Facebook", "What a crazy school day!", file);
        Press(photo, "PopUp/android/Contact");
        Shared("Email", "My Mad Teacher School Classroom Play / What a crazy school day!", file);
        Press(photo, "PopUp/android/Save");
        Assert.Equal("Photo saved in album.", PluginManager.Instance.internalSDk.LastAlert);
        // Save copies the screenshot into a folder named after the game. Assert.Single requires
        // exactly one file, and its bytes must equal the screenshot.
        var saved = Directory.GetFiles(System.IO.Path.Combine(Application.persistentDataPath, "My Mad Teacher School Classroom Play"));
        Assert.Equal(jpg, File.ReadAllBytes(Assert.Single(saved)));

        // Closing is expected to send only CAMERA_START within 0.6s, then CAMERA_END and
        // destruction within a further 0.3s.
        Press(photo, "PopUp/Close");
        HostLoop.Run(0.6f);
        Assert.Equal(new[] { "start" }, events);
        HostLoop.Run(0.3f);
        Assert.Equal(new[] { "start", "end" }, events);
        // Unity's overloaded == makes a destroyed transform compare equal to null.
        Assert.True(photo == null);
    }

    [Fact]
    public void Photo_popup_captures_then_saves_and_shares_until_closed()
    {
        Application.SetPlatform(RuntimePlatform.Android);
        Screen.SetResolution(64, 48, false);
        // The Canvas component is kept because the capture is expected to change its
        // planeDistance.
        var canvas = Canvas().gameObject.GetComponent<Canvas>();
        // Builds a PhotoPopUp and assigns its serialized fields directly, since no prefab supplies
        // them.
        PhotoPopUp Open()
        {
            var pop = Add(canvas.transform, "PhotoPopUp").AddComponent<PhotoPopUp>();
            pop.mask = Add(pop.transform, "Mask", typeof(Image)).GetComponent<Image>();
            pop.container = Add(pop.transform, "Box").transform;
            pop.pic = Add(pop.transform, "Box/Pic", typeof(RawImage), typeof(AspectRatioFitter)).GetComponent<RawImage>();
            pop.bgObj = Add(pop.transform, "Box/Bg", typeof(AspectRatioFitter));
            pop.logoPrefab = new GameObject("Logo");
            return pop;
        }
        var pop = Open();
        var go = pop.gameObject;

        HostLoop.Frame();
        // During capture the plane distance is expected at 10000 with the popup at zero scale. By
        // 1.2s it is back to 100 and the popup is at full scale.
        Assert.Equal(10000f, canvas.planeDistance);
        Assert.Equal(Vector3.zero, go.transform.localScale);
        HostLoop.Run(1.2f);
        Assert.Equal(100f, canvas.planeDistance);
        Assert.Equal(Vector3.one, go.transform.localScale);
        // The photo height matches the 48-pixel screen height.
        Assert.Equal(48, pop.pic.texture.height);
        // The temporary "__temp" object used during capture must be gone once capture ends.
        Assert.Null(GameObject.Find("__temp"));
        var file = Application.persistentDataPath + "/screenshot.jpg";
        Assert.True(File.Exists(file));

        pop.OnClickDown();
        Assert.Equal("Saved succesfully.", PluginManager.Instance.internalSDk.LastAlert);
        Assert.Single(Directory.GetFiles(System.IO.Path.Combine(Application.persistentDataPath, "Summer Beach Adventure")));
        pop.OnClickFB();
        Shared("Facebook", "", file);
        pop.OnClickTwitter();
        Shared("Twitter", "Glitter photo booth selfie fun here to invite you to come!", file);
        pop.OnClickEmail();
        Shared("Email", "Glitter Eyeshadow Photo Booth Day / Come to join us have fun at the photo booth day!", file);

        pop.OnClickClose();
        // After close, a Facebook click must log no share line, and the popup must be destroyed
        // within 0.7s.
        pop.OnClickFB();
        Assert.DoesNotContain(logs, l => l.StartsWith("Share"));
        HostLoop.Run(0.7f);
        Assert.True(go == null);

        // The Windows player keeps its data in "<root>/<game>_Data" and the photo beside that folder.
        Application.SetPlatform(RuntimePlatform.WindowsPlayer);
        // The data folder must exist before capture. The photo is expected in its parent folder,
        // not in persistentDataPath.
        Directory.CreateDirectory(Application.dataPath);
        Open();
        HostLoop.Run(1.2f);
        file = System.IO.Path.GetDirectoryName(Application.dataPath) + "/screenshot.jpg";
        Assert.True(File.Exists(file));
        File.Delete(file);
    }

    [Fact]
    public void Buttons_fire_once_per_press_bounce_and_go_quiet_while_the_panel_is_off()
    {
        var btn = new GameObject("Btn", typeof(Button));
        var host = new GameObject("Panel");
        // An inactive object delays the component's enable until btn is assigned. On an active
        // object, listener setup would run while btn is still null.
        host.SetActive(false);
        var panel = host.AddComponent<Panel>();
        panel.btn = btn.transform;
        host.SetActive(true);
        HostLoop.Frame();

        Press(btn.transform);
        Assert.Equal(1, panel.hits);
        Assert.Equal(1, panel.downs);
        HostLoop.Run(0.1f);
        // At 0.1s the button is squashed, wider and shorter, and by 0.5s it is back to unit scale.
        Assert.True(btn.transform.localScale.x > 1f && btn.transform.localScale.y < 1f);
        HostLoop.Run(0.4f);
        Assert.Equal(Vector3.one, btn.transform.localScale);

        // While the panel is inactive, a press neither counts nor bounces. Reactivating it
        // restores both.
        host.SetActive(false);
        Press(btn.transform);
        HostLoop.Run(0.1f);
        Assert.Equal(1, panel.hits);
        Assert.Equal(1, panel.downs);
        Assert.Equal(Vector3.one, btn.transform.localScale);

        host.SetActive(true);
        Press(btn.transform);
        HostLoop.Run(0.1f);
        Assert.Equal(2, panel.hits);
        Assert.Equal(2, panel.downs);
        Assert.True(btn.transform.localScale.x > 1f);
    }

    [Fact]
    public void Popup_opens_with_its_fade_and_closes_shrink_fade_then_callback()
    {
        var root = Prefab("Pop");
        Add(root.transform, "PopUp/Confirm", typeof(Button));
        root.AddComponent<Pop>();
        var order = new List<string>();
        Messenger.AddListener("CAMERA_START", () => order.Add("start"));
        Messenger.AddListener("CAMERA_END", () => order.Add("end"));

        Pop.Open(() => order.Add("callback"));
        var win = Object.FindObjectOfType<Pop>().transform;
        var mask = win.Find("Mask").GetComponent<Image>();
        // The mask fades from alpha 0 to 0.6 over 0.6s while the window reaches unit scale.
        Assert.Equal(0f, mask.color.a);
        HostLoop.Run(0.6f);
        Assert.Equal(0.6f, mask.color.a, 3);
        Assert.Equal(Vector3.one, win.Find("PopUp").localScale);

        // Within 0.55s of Confirm, the window has shrunk to zero while the mask is still above 0.3
        // alpha and only CAMERA_START has fired. CAMERA_END, then the callback, then destruction
        // follow.
        Press(win, "PopUp/Confirm");
        HostLoop.Run(0.55f);
        Assert.Equal(Vector3.zero, win.Find("PopUp").localScale);
        Assert.True(mask.color.a > 0.3f);
        Assert.Equal(new[] { "start" }, order);
        HostLoop.Run(0.3f);
        Assert.Equal(new[] { "start", "end", "callback" }, order);
        Assert.True(win == null);
    }

    [Fact]
    public void Scroll_arrows_step_until_the_end_and_ignore_a_disabled_scroll()
    {
        var view = new GameObject("View", typeof(RectTransform));
        var scroll = view.AddComponent<ScrollRect>();
        scroll.content = Add(view.transform, "Content", typeof(RectTransform)).GetComponent<RectTransform>();
        // Content taller than the view makes the scroll movable. After one frame its vertical
        // position is 0.5.
        scroll.content.sizeDelta = new Vector2(100, 500);
        Button Arrow(ScrollButtonController.Direction d)
        {
            var arrow = new GameObject(d.ToString(), typeof(Button)).AddComponent<ScrollButtonController>();
            arrow.scrollRect = scroll;
            arrow.direction = d;
            // Each arrow press moves by 0.25 of the normalized range.
            arrow.disY = 0.25f;
            return arrow.GetComponent<Button>();
        }
        var up = Arrow(ScrollButtonController.Direction.UpBtn);
        var down = Arrow(ScrollButtonController.Direction.DownBtn);
        HostLoop.Frame();
        Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);

        // Up lowers the position from 0.5 to 0.25 and then to 0. A further press stays at 0
        // because the range ends there.
        foreach (var expected in new[] { 0.25f, 0f, 0f })
        {
            Click(up);
            HostLoop.Run(0.45f);
            Assert.Equal(expected, scroll.verticalNormalizedPosition, 3);
        }
        Click(down);
        HostLoop.Run(0.45f);
        Assert.Equal(0.25f, scroll.verticalNormalizedPosition, 3);
        // With the ScrollRect disabled, the down arrow leaves the position at 0.25.
        scroll.enabled = false;
        Click(down);
        HostLoop.Run(0.45f);
        Assert.Equal(0.25f, scroll.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void Loader_dots_cycle_clip_index_follows_whole_values_and_bar_fills()
    {
        var loader = new GameObject("Loader").AddComponent<CandyLoading>();
        var dots = new[] { "1", "2", "3" }.Select(n => Add(loader.transform, n)).ToArray();
        loader.ob1 = dots[0];
        loader.ob2 = dots[1];
        loader.ob3 = dots[2];
        var audio = new GameObject("Anim").AddComponent<AnimationAudios>();
        audio.clips = new[] { Resources.Load<AudioClip>("a"), Resources.Load<AudioClip>("b") };
        audio.playIndex = 0;
        var changes = new List<int>();
        // Records each index the component reports: 0 on start, 1 when OnAudio plays clip 1, and
        // -1 when OnAudio(-1) stops playback. Setting playIndex to 0.5 adds no entry.
        audio.onChanage = changes.Add;
        var source = audio.GetComponent<AudioSource>();
        var bar = new GameObject("Bar").AddComponent<ProgressBar>();
        bar.bar = bar.gameObject.AddComponent<Image>();

        HostLoop.Frame();
        // The bar's first frame makes the image Filled. Setting progress changes fillAmount
        // immediately, with no frame in between.
        Assert.Equal(Image.Type.Filled, bar.bar.type);
        bar.progress = 0.4f;
        Assert.Equal(0.4f, bar.bar.fillAmount);
        Assert.Equal(new[] { 0 }, changes);
        Assert.False(source.isPlaying);
        audio.SendMessage("OnAudio", 1);
        HostLoop.Frame();
        Assert.Same(audio.clips[1], source.clip);
        Assert.True(source.isPlaying);
        audio.playIndex = 0.5f;
        HostLoop.Frame();
        audio.SendMessage("OnAudio", -1);
        HostLoop.Frame();
        Assert.False(source.isPlaying);
        Assert.Equal(new[] { 0, 1, -1 }, changes);

        // Starting 0.25s in and sampling every 0.5s, the lit dot count runs 0, 1, 2, 3 and then
        // wraps back to 0.
        HostLoop.Run(0.25f);
        foreach (var lit in new[] { 0, 1, 2, 3, 0 })
        {
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i < lit), dots.Select(d => d.activeSelf));
            HostLoop.Run(0.5f);
        }
    }

    [Fact]
    public void More_games_icon_bounces_on_a_tap_but_not_through_UI_or_a_second_finger()
    {
        var cam = new GameObject("Camera");
        // MainCamera is the tag Camera.main looks up.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var icon = new GameObject("MoreGame");
        icon.AddComponent<BoxCollider2D>();
        icon.AddComponent<MoreGameAnim>();
        Input.SetMousePosition(new Vector3(540, 960, 0));
        // Holds the mouse button for exactly one frame, releases it, then waits.
        void Tap(float wait)
        {
            Input.SetMouseButton(0, true);
            HostLoop.Frame();
            Input.SetMouseButton(0, false);
            HostLoop.Run(wait);
        }

        Tap(0.1f);
        Assert.True(icon.transform.localScale.x > 1.02f);
        Tap(0.5f);
        Assert.Equal(Vector3.one, icon.transform.localScale);

        // With two fingers down, a tap must not bounce the icon.
        Input.SetTouches(new Touch { fingerId = 0 }, new Touch { fingerId = 1 });
        Tap(0.1f);
        Assert.Equal(Vector3.one, icon.transform.localScale);
        Input.SetTouches();
        // An EventSystem and a UI image under the pointer make the tap count as over UI, so the
        // icon stays still.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Add(Canvas(), "Panel", typeof(Image)).transform.localPosition = new Vector3(540, 960, 0);
        Tap(0.1f);
        Assert.Equal(Vector3.one, icon.transform.localScale);
    }

    [Fact]
    public void ShowTime_back_loads_DressUp_and_next_clears_the_changes_and_loads_Map()
    {
        // Wires each button's onClick by hand, since no scene supplies these bindings.
        ShowTimeUi Page()
        {
            var ui = new GameObject("ShowTimeUi").AddComponent<ShowTimeUi>();
            ui.btn1 = Add(ui.transform, "Back", typeof(Button)).GetComponent<Button>();
            ui.btn2 = Add(ui.transform, "Next", typeof(Button)).GetComponent<Button>();
            ui.btn1.onClick.AddListener(ui.OnClickShowTimeBack);
            ui.btn2.onClick.AddListener(ui.OnClickShowTimeNext);
            return ui;
        }
        var page = Page();
        // Back followed by Next on the same page is expected to load only DressUp, stay there 1.5s
        // later and leave candyAd at 0.
        Click(page.btn1);
        Click(page.btn2);
        Assert.True(HostLoop.RunUntil(() => SceneManager.GetActiveScene().name == "DressUp", 5f));
        HostLoop.Run(1.5f);
        Assert.Equal("DressUp", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerPrefs.GetInt("candyAd"));

        // With both change flags set, Next is expected to load Map, set candyAd to 1 and clear
        // both flags.
        MainRole.Instance.isDressUpChange = true;
        MainRole.Instance.isMakeUpChange = true;
        Click(Page().btn2);
        Assert.True(HostLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 5f));
        Assert.Equal(1, PlayerPrefs.GetInt("candyAd"));
        Assert.False(MainRole.Instance.isDressUpChange || MainRole.Instance.isMakeUpChange);
    }
}
