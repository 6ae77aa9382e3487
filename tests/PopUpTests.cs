/*
 * Drives the game's popup windows, menus and sound code through its real UI classes. Each test
 * builds prefabs and UI under a fresh canvas, clicks or calls handlers, and advances time with
 * HostLoop. It then checks PlayerPrefs values, Messenger events, logged messages and the loaded
 * scene name. The constructor creates the canvas and subscribes to Unity's log stream, and Dispose
 * removes that subscription before the base cleanup. Tests that call Restart build a new canvas
 * before making UI again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Content;
using Object = UnityEngine.Object;

public class PopUpTests : GameTest
{
    /// <summary>
    /// Reassigned after each Restart; Shown and every UI builder look for their objects under
    /// whichever canvas is current.
    /// </summary>
    Transform canvas;
    /// <summary>
    /// Names of Messenger events in the order they fired, recorded only for names passed to Listen,
    /// so tests can compare exact sequences.
    /// </summary>
    readonly List<string> sent = new List<string>();
    /// <summary>
    /// Text of every logged message, so tests can assert on lines logged by plugin or loading code.
    /// </summary>
    readonly List<string> logs = new List<string>();

    public PopUpTests()
    {
        canvas = Canvas();
        // Must be matched by the removal in Dispose, or the handler would keep adding to this
        // test's list during later tests.
        Application.logMessageReceived += OnLogged;
    }

    void OnLogged(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    /// <summary>
    /// Subclass whose only job is to reach Show on the popup base class with the prefab name Probe,
    /// which the last test builds by hand.
    /// </summary>
    class ProbePopUp : PopUpUIManager
    {
        public static void Open(Action cb)
        {
            Show("Probe", cb);
        }
    }

    /// <summary>
    /// Empty overrides let the page be added as a bare component, so ShowSceneLock is the only page
    /// behaviour the lock test exercises.
    /// </summary>
    class LockPage : GamePageManager
    {
        protected override void Init()
        {
        }

        protected override void OnLoadingRemoved()
        {
        }
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLogged;
        base.Dispose();
    }

    /// <summary>
    /// Each lambda captures its own loop variable, so every listener records its own event name.
    /// </summary>
    void Listen(params string[] names)
    {
        foreach (var n in names)
        {
            Messenger.AddListener(n, () => sent.Add(n));
        }
    }

    /// <summary>
    /// Returns the first T found under the canvas, or null when none is open, which tests use to
    /// assert that a popup did not appear.
    /// </summary>
    T Shown<T>() where T : Component
    {
        return canvas.GetComponentInChildren<T>();
    }

    HomeUI Home()
    {
        // The root stays inactive while Build fills fields, the sound Toggle is added and privacy
        // is wired, so HomeUI only becomes active once those parts exist.
        var root = Ui("HomeUI", canvas);
        root.gameObject.SetActive(false);
        var ui = Build<HomeUI>(root);
        ui.btnSound.gameObject.AddComponent<Toggle>();
        Wire(ui.btnPrivacy, ui.ShowPrivacy);
        root.gameObject.SetActive(true);
        return ui;
    }

    /// <summary>
    /// Wires each map button to its handler; both music buttons go to OnMusicClick because it
    /// toggles. The home button is moved to (0, 300) so its fanned-out position differs from the
    /// menu button's. With open true, the menu is clicked and 0.6 s elapses so the fan-out finishes
    /// before the caller clicks any button.
    /// </summary>
    MapUi Map(bool open = true)
    {
        var ui = Build<MapUi>(Ui("MapUi", canvas));
        ui.btnHome.anchoredPosition = new Vector2(0, 300);
        Wire(ui.btnMenu, ui.OnMenuClick);
        Wire(ui.btnMusic, ui.OnMusicClick);
        Wire(ui.btnMusicOff, ui.OnMusicClick);
        Wire(ui.btnHome, ui.OnHomeClick);
        Wire(ui.btnReset, ui.OnResetClick);
        Wire(ui.btnRateus, ui.OnRateusClick);
        Wire(ui.btnShop, ui.OnShopClick);
        HostLoop.Frame();
        if (open)
        {
            Click(ui.btnMenu);
            HostLoop.Run(0.6f);
        }
        return ui;
    }

    [Fact]
    public void Sound_switch_on_Home_and_Map_is_stored_and_shown_again_on_the_next_start()
    {
        // One click turns sound off: the stored audio value drops from its default of 1 to 0, and
        // the listener volume becomes 0.
        Click(Home().btnSound);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, AudioListener.volume);

        // After a restart the stored 0 shows as Toggle isOn and as the map's off button. Clicking
        // that button sets volume 1, and the next start shows the Toggle off with 1 stored.
        Restart();
        canvas = Canvas();
        Assert.True(Home().btnSound.GetComponent<Toggle>().isOn);
        var map = Map();
        Assert.True(map.btnMusicOff.gameObject.activeSelf);
        Assert.False(map.btnMusic.gameObject.activeSelf);
        Click(map.btnMusicOff);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(map.btnMusic.gameObject.activeSelf);

        Restart();
        canvas = Canvas();
        Assert.False(Home().btnSound.GetComponent<Toggle>().isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
    }

    [Fact]
    public void Privacy_button_opens_the_policy_page()
    {
        Click(Home().btnPrivacy);
        Assert.Equal("https://www.game-studio.example/privacy-policy", Application.lastOpenedURL);
    }

    [Fact]
    public void Rate_us_from_the_map_rates_through_the_SDK_asks_once_more_then_frees_the_map()
    {
        // Both prefabs are needed because closing the first rate popup opens the second.
        Build<RateUsPopUp>(Prefab("RateUsPopUp"));
        Build<RateUsPopUp2>(Prefab("RateUsPopUp2"));
        Listen("MAP_WINDOW_OPEN", "MAP_WINDOW_CLOSE");
        Click(Map().btnRateus);
        HostLoop.Run(1.2f);

        var pop = Shown<RateUsPopUp>();
        pop.OnClickRateUs();
        Assert.Contains("PluginManager: rate us (store rating page).", logs);
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.Equal(1, PlayerPrefs.GetInt("rateUsOk"));
        // After 0.7 s the first popup is destroyed, which Unity's null comparison makes false. The
        // second popup is up, and MAP_WINDOW_OPEN has fired once with no close yet.
        pop.OnClickClose();
        HostLoop.Run(0.7f);
        Assert.False(pop);
        var pop2 = Shown<RateUsPopUp2>();
        Assert.Equal(new[] { "MAP_WINDOW_OPEN" }, sent);

        // MAP_WINDOW_CLOSE fires only when the second popup closes, which frees the map.
        pop2.OnClickClose();
        HostLoop.Run(0.7f);
        Assert.False(pop2);
        Assert.Equal(new[] { "MAP_WINDOW_OPEN", "MAP_WINDOW_CLOSE" }, sent);
    }

    [Fact]
    public void Map_menu_fans_the_buttons_out_and_back()
    {
        Listen("MAP_WINDOW_OPEN");
        // With the menu still folded, the home button sits at the menu button's position and a
        // click on it sends nothing.
        var map = Map(false);
        Click(map.btnHome);
        Assert.Empty(sent);
        Assert.Equal(map.btnMenu.anchoredPosition, map.btnHome.anchoredPosition);

        Click(map.btnMenu);
        HostLoop.Run(0.6f);
        // After the fan-out the home button reaches the (0, 300) set in Map and is clickable. The
        // second menu click folds it back and hides it.
        Assert.Equal(new Vector2(0, 300), map.btnHome.anchoredPosition);
        Assert.True(map.btnHome.GetComponent<Button>().enabled);

        Click(map.btnMenu);
        HostLoop.Run(0.6f);
        Assert.False(map.btnHome.gameObject.activeSelf);
        Assert.Equal(map.btnMenu.anchoredPosition, map.btnHome.anchoredPosition);
    }

    [Fact]
    public void Map_home_button_asks_first_and_only_yes_goes_home()
    {
        Build<BackMapAlertPopController>(Prefab("BackMapAlertPop"));
        Listen("MAP_WINDOW_OPEN", "EVENT_POPUP", "CAMERA_END", "MAP_WINDOW_CLOSE");
        var map = Map();
        // From the map the alert shows Word2, not Word1.
        Click(map.btnHome);
        var alert = Shown<BackMapAlertPopController>();
        Assert.False(alert.Word1.activeSelf);
        Assert.True(alert.Word2.activeSelf);
        // NO closes the alert and fires the four events in this order. No Loading object appears,
        // so no scene load began.
        alert.OnClickNO();
        HostLoop.Run(0.7f);
        Assert.False(alert);
        Assert.Equal(new[] { "MAP_WINDOW_OPEN", "EVENT_POPUP", "CAMERA_END", "MAP_WINDOW_CLOSE" }, sent);
        Assert.Null(Object.FindObjectOfType<Loading>());

        Click(map.btnHome);
        // YES reaches HomePage within 5 s of run time and stores candyAd as 1.
        Shown<BackMapAlertPopController>().OnClickYES();
        Assert.True(HostLoop.RunUntil(() => SceneName == "HomePage", 5f));
        Assert.Equal(1, PlayerPrefs.GetInt("candyAd"));
    }

    [Fact]
    public void Map_reset_asks_and_yes_resets_the_progress_and_goes_home()
    {
        Build<ConfirmPopUpController>(Prefab("ConfirmPopUp"));
        // The rate flag is set first so the reset can be seen clearing it.
        UnlockManager.instance.SaveRateused();
        Listen("MAP_WINDOW_CLOSE");
        Click(Map().btnReset);
        var alert = Shown<ConfirmPopUpController>();
        Assert.Equal("Are you sure you want to reset this game?", alert.txtInfo.text);
        alert.OnClickYES();
        HostLoop.Run(0.7f);

        // Only MAP_WINDOW_CLOSE fires; SelectMap goes back to 1, the rate flag is cleared, and
        // HomePage then loads.
        Assert.Equal(new[] { "MAP_WINDOW_CLOSE" }, sent);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectMap"));
        Assert.False(UnlockManager.instance.GetRateused());
        Assert.True(HostLoop.RunUntil(() => SceneName == "HomePage", 5f));
    }

    [Fact]
    public void Confirm_popup_keeps_its_text_when_given_none_and_reports_the_first_answer_once_after_closing()
    {
        // Text is set on the prefab so Show(null) can be seen keeping it.
        Build<ConfirmPopUpByYesController>(Prefab("ConfirmPopUpByYes")).txtInfo.text = "Sure?";
        Listen("EVENT_POPUP", "MAP_WINDOW_CLOSE");
        var answers = new List<bool>();
        var alert = ConfirmPopUpByYesController.CreateAlert();
        alert.Show(null, answers.Add);
        Assert.Equal("Sure?", alert.txtInfo.text);
        Assert.Same(canvas, alert.transform.parent);

        // NO then YES arrive before the close finishes, yet only the first answer, false, is
        // reported, and only after 0.5 to 0.7 s. Closing fires EVENT_POPUP but not
        // MAP_WINDOW_CLOSE.
        alert.OnClickNO();
        alert.OnClickYES();
        HostLoop.Run(0.5f);
        Assert.Empty(answers);
        HostLoop.Run(0.2f);
        Assert.Equal(new[] { false }, answers);
        Assert.False(alert);
        Assert.Equal(new[] { "EVENT_POPUP" }, sent);
    }

    [Fact]
    public void Scene_map_button_is_held_by_canClick_then_asks_with_the_map_wording_and_yes_loads_the_map()
    {
        Build<BackMapAlertPopController>(Prefab("BackMapAlertPop"));
        Listen("CAMERA_START");
        var bar = new GameObject("Bar").AddComponent<CommUIButtonController>();
        GameManager.Instance.canClick = false;
        // While canClick is false, OnClickMapButton opens nothing.
        bar.OnClickMapButton();
        Assert.Null(Shown<BackMapAlertPopController>());

        GameManager.Instance.canClick = true;
        bar.OnClickMapButton();
        var alert = Shown<BackMapAlertPopController>();
        // From a scene the alert uses Word1, the reverse of the map's home alert. CAMERA_START
        // fires, and YES loads the Map scene.
        Assert.True(alert.Word1.activeSelf);
        Assert.False(alert.Word2.activeSelf);
        Assert.Equal(new[] { "CAMERA_START" }, sent);
        alert.OnClickYES();
        Assert.True(HostLoop.RunUntil(() => SceneName == "Map", 5f));
    }

    [Fact]
    public void Tip_popups_show_the_tip_and_call_back_once_when_closed()
    {
        Build<GameTipAlertPopController>(Prefab("GameTipAlertPop"));
        Build<SmallGameTip>(Prefab("GameTipAlertPopByPic"));
        int closed = 0;
        var tip = GameTipAlertPopController.CreateAlert();
        // The 40 given here becomes the tip text's font size.
        tip.Show("Wash the face first", 40, () => closed++);
        Assert.Equal("Wash the face first", tip.word.text);
        Assert.Equal(40, tip.word.fontSize);
        var small = SmallGameTip.CreateAlert();
        small.Show("Tap", () => closed += 10);
        Assert.Same(canvas, small.transform.parent);

        // The second close of the same tip must not call back again. The total of 11 is 1 from the
        // tip plus 10 from the small tip, so a repeated call would show as 12.
        tip.OnClickClose();
        tip.OnClickClose();
        small.OnClickClose();
        HostLoop.Run(0.7f);
        Assert.Equal(11, closed);
        Assert.False(tip);
        Assert.False(small);
    }

    [Fact]
    public void Name_prompt_shows_the_stored_name_and_an_empty_name_becomes_Melissa_then_goes_on()
    {
        Build<NameController>(Prefab("NameModify"));
        // The prompt reads and writes the entry at index 1, so its name is what appears in the
        // input.
        MainRole.Instance.rankInfoList = new List<RankInfo> { new RankInfo(10029), new RankInfo(10030) { name = "Lily" } };
        Listen("GO_TO_NEXT");
        var prompt = NameController.CreateAlert();
        prompt.Show();
        Assert.Equal("Lily", prompt.inputTex.text);
        // Lets the prompt finish showing in before it is answered.
        HostLoop.Run(0.9f);

        // An empty name is replaced with the default at once. GO_TO_NEXT waits for the close
        // animation, and the name is still stored under RoleName after a restart.
        prompt.txt.text = "";
        prompt.OnYesClick();
        Assert.Equal("Melissa", MainRole.Instance.rankInfoList[1].name);
        Assert.Empty(sent);
        HostLoop.Run(0.7f);
        Assert.Equal(new[] { "GO_TO_NEXT" }, sent);
        Assert.False(prompt);
        Restart();
        Assert.Equal("Melissa", PlayerPrefs.GetString("RoleName"));
    }

    [Fact]
    public void Scene_lock_offers_the_dress_pack_and_lifts_only_when_the_pack_is_bought()
    {
        var lockPrefab = Build<ScenLockedController>(Prefab("SceneLocked"));
        // The lock button gets a Button component here so the overlay has something to click.
        lockPrefab.lockBtn.gameObject.AddComponent<Button>();
        Build<IapPopUp>(Prefab("MiniIapPopup"));
        var page = new GameObject("Page").AddComponent<LockPage>();
        int lifted = 0;
        page.ShowSceneLock("kitchen", () => lifted++);
        var overlay = Shown<ScenLockedController>();
        // After 2 s the overlay has opened the shop on the dress-up pack; the callback has not run
        // and the scene is still locked.
        HostLoop.Run(2f);

        Assert.Equal(IapPopUp.IapShopType.Full_DressUp, Shown<IapPopUp>().shopType);
        Assert.Equal(0, lifted);
        Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("kitchen"));
        // Reporting the dress-up purchase runs the callback once and removes the overlay. A later
        // ShowSceneLock calls back at once and shows no overlay.
        PluginManager.Instance.ReportPurchase(UnlockManager.all_dressup);
        HostLoop.Run(1f);
        Assert.Equal(1, lifted);
        Assert.False(overlay);

        page.ShowSceneLock("kitchen", () => lifted++);
        Assert.Equal(2, lifted);
        Assert.Null(Shown<ScenLockedController>());
    }

    [Fact]
    public void Level_select_waits_for_its_intro_then_plays_the_pick_and_closes_without_a_scene_to_load()
    {
        var prefab = Build<LevelSelectPopup>(Prefab("LevelSelectPopup"));
        // Gives the prefab an L2 icon holding an Image and an inactive Animator, the parts the
        // pick reads.
        var icon = Ui("L2", prefab.container);
        Ui("Image", icon);
        Ui<Animator>("Anim", icon).gameObject.SetActive(false);
        LevelSelectPopup.Show();
        var pop = Shown<LevelSelectPopup>();
        HostLoop.Frame();
        // A pick made right after showing is ignored: the image is still there after 1.6 s because
        // the intro had not ended.
        pop.OnSelectLv(2);
        HostLoop.Run(1.6f);
        Assert.NotNull(pop.container.Find("L2/Image"));

        // A pick after the intro plays one of anim1 to anim4, removes the image and moves the boy
        // or girl under L2. The popup then shrinks to zero scale and the load is skipped, so the
        // scene stays Launch.
        pop.OnSelectLv(2);
        HostLoop.Run(1.2f);
        var anim = pop.GetComponentInChildren<Animator>();
        Assert.Matches("^anim[1-4]$", anim.playedState);
        Assert.Null(pop.container.Find("L2/Image"));
        Assert.True(pop.boy.transform.parent.name == "L2" || pop.girl.transform.parent.name == "L2");
        HostLoop.Run(2f);
        Assert.Equal(Vector3.zero, pop.container.localScale);
        Assert.Contains("Loading: no nextScene to load.", logs);
        Assert.Equal("Launch", SceneName);
    }

    [Fact]
    public void Score_card_shows_five_scores_and_the_capture_and_next_asks_for_the_rank()
    {
        var prefab = Build<VoteMiddle>(Prefab("SStepMu"));
        // Adds the parts the card reads: a fitter on the photo, a particle system under tt and a
        // Next button.
        prefab.img1.gameObject.AddComponent<AspectRatioFitter>();
        Ui<ParticleSystem>("ps", prefab.tt);
        Ui<Button>("Next", prefab.container);
        Listen("GO_TO_MAKEUP_RANK");
        var card = VoteMiddle.CreateAlert();
        card.Show();
        // Each of the five scores must parse as a number from 1 to 10.
        foreach (var t in new[] { card.txt1, card.txt2, card.txt3, card.txt4, card.txt5 })
        {
            Assert.InRange(int.Parse(t.text), 1, 10);
        }
        // Shows the role capture with aspect 1080 / 1920 = 0.5625, compared to 4 digits, and
        // starts the particles within 1.1 s.
        Assert.Same(MainRole.Instance.roleTex, card.img1.texture);
        Assert.Equal(1080f / 1920f, card.img1.GetComponent<AspectRatioFitter>().aspectRatio, 4);
        HostLoop.Run(1.1f);
        Assert.True(card.tt.Find("ps").GetComponent<ParticleSystem>().isPlaying);

        var next = card.container.Find("Next").GetComponent<Button>();
        // Next disables its button at once so it cannot be pressed twice. The rank event fires
        // once, and the card is gone after 0.9 s.
        card.OnClickNext(next);
        Assert.False(next.enabled);
        Assert.Equal(new[] { "GO_TO_MAKEUP_RANK" }, sent);
        HostLoop.Run(0.9f);
        Assert.False(card);
    }

    [Fact]
    public void PopUp_window_holds_one_callback_so_the_last_Show_is_told_of_a_close()
    {
        // Builds the Probe prefab by hand: a Canvas, the window component, a Mask image and a
        // Close button under PopUp.
        var root = Prefab("Probe");
        root.gameObject.AddComponent<Canvas>();
        root.gameObject.AddComponent<ProbePopUp>();
        Ui<Image>("Mask", root);
        Ui<Button>("Close", Ui("PopUp", root));
        var calls = new List<string>();
        // Two Opens create two windows. The window class keeps one callback, so closing the first
        // one reports only the second Show's callback and leaves the second window alive.
        ProbePopUp.Open(() => calls.Add("first"));
        ProbePopUp.Open(() => calls.Add("second"));
        var windows = Object.FindObjectsOfType<ProbePopUp>();
        Assert.Equal(2, windows.Length);
        HostLoop.Run(0.6f);

        // The close is sent as pointer-down rather than click, which is the event the close button
        // reacts to.
        ExecuteEvents.Execute(windows[0].transform.Find("PopUp/Close").gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        HostLoop.Run(0.9f);
        Assert.Equal(new[] { "second" }, calls);
        Assert.False(windows[0]);
        Assert.True(windows[1]);
    }

    [Fact]
    public void SoundManager_plays_each_sound_once_by_name_and_mute_is_kept_for_the_next_start()
    {
        // Registers each clip under its name so SoundManager can find it by that name.
        foreach (var n in new[] { "tap", "rain", "theme" })
        {
            Resources.Register(n, Resources.Load<AudioClip>(n));
        }
        Func<string, AudioSource[]> playing = n => Object.FindObjectsOfType<AudioSource>().Where(s => s.clip != null && s.clip.name == n && s.isPlaying).ToArray();
        // PlayOneShot returns 1 here. A second call in the same frame adds no source, so one
        // source plays at volume 0.2 and is gone after 1.1 s.
        Assert.Equal(1f, SoundManager.PlayOneShot("tap"));
        SoundManager.PlayOneShot("tap");
        HostLoop.Frame();
        var tap = Assert.Single(playing("tap"));
        Assert.Equal(0.2f, tap.volume);
        HostLoop.Run(1.1f);
        Assert.False(tap);

        // Calling it twice still gives one looping source. Stopping it removes that source after a
        // frame, and a scene load also ends it while a later call starts it again.
        SoundManager.PlayContinuous("rain");
        SoundManager.PlayContinuous("rain");
        var rain = Assert.Single(playing("rain"));
        Assert.True(rain.loop);
        SoundManager.StopContinuousSound("rain");
        HostLoop.Frame();
        Assert.False(rain);
        SoundManager.PlayContinuous("rain");
        SceneManager.LoadScene("Map");
        HostLoop.Frame();
        Assert.Empty(playing("rain"));
        SoundManager.PlayContinuous("rain");
        rain = Assert.Single(playing("rain"));

        // Background music loops, and StopBGMusic then PlayBGMusic reuses the same source.
        SoundManager.PlayBGMusic(Resources.Load<AudioClip>("theme"));
        var bg = Assert.Single(playing("theme"));
        Assert.True(bg.loop);
        SoundManager.StopBGMusic();
        SoundManager.PlayBGMusic(Resources.Load<AudioClip>("theme"));
        Assert.True(bg.isPlaying);
        // Volume sets the music volume directly. Mute zeroes the music and looping sounds and
        // blocks new one-shots; after a restart mute is kept and Volume reads 0.
        SoundManager.Instance.Volume = 0.1f;
        Assert.Equal(0.1f, bg.volume);
        SoundManager.Instance.IsMute = true;
        Assert.Equal(0f, bg.volume);
        Assert.Equal(0f, rain.volume);
        SoundManager.PlayOneShot("tap");
        HostLoop.Frame();
        Assert.Empty(playing("tap"));

        Restart();
        Assert.True(SoundManager.Instance.IsMute);
        Assert.Equal(0f, SoundManager.Instance.Volume);
    }
}
