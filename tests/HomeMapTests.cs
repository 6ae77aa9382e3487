/*
 * Tests the Home and Map scenes as a player reaches them, through a Loading object. On every scene
 * load, BuildScene adds a camera, a tagged canvas, an event system and a page object, and wires
 * HomeController or MapController onto that page. Helpers simulate taps, key presses and swipes by
 * setting Input and stepping HostLoop frames. Each logged message is captured and marked when the
 * black blocking layer is present. The locks array must be filled before the Map is entered,
 * because BuildMap reads it then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fun.ADSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Content;
using Object = UnityEngine.Object;

public class HomeMapTests : GameTest
{
    /// <summary>
    /// The log line expected when an interstitial is requested while the black layer is up; the
    /// prefix is added by OnLogged.
    /// </summary>
    const string AdShown = "[black] PluginManager: ad 2722 requested; no ad is shown.";
    readonly List<string> logs = new List<string>();
    /// <summary>
    /// One lock type per Map card p1 to p4, used by BuildMap; entries left unset keep the enum's
    /// zero value.
    /// </summary>
    readonly UIToolIconButton.LockType[] locks = new UIToolIconButton.LockType[4];
    /// <summary>
    /// HomeController preloads this texture; its width proves it loaded, and a false check after
    /// leaving proves it was released.
    /// </summary>
    readonly ResManager.Asset bg = new ResManager.Asset("home/bg.png", ResManager.AssetType.Texture2D);
    Transform canvas;
    HomeController home;
    MapController map;

    public HomeMapTests()
    {
        Application.logMessageReceived += OnLogged;
        // Runs for every scene load, but only HomePage and Map get page content; other scenes get
        // just the camera, canvas and event system.
        SceneManager.sceneLoaded += (s, m) => BuildScene(s.name);
        Build<ConfirmPopUpController>(Prefab("ConfirmPopUp"));
        Build<BackMapAlertPopController>(Prefab("BackMapAlertPop"));
        Build<NameController>(Prefab("NameModify"));
        Build<RateUsPopUp>(Prefab("RateUsPopUp"));
        Build<IapPopUp>(Prefab("IapPopUp")).mask.rectTransform.sizeDelta = new Vector2(4000, 4000);
        Build<IapPopUp>(Prefab("MiniIapPopup"));
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLogged;
        base.Dispose();
    }

    void OnLogged(string condition, string stackTrace, LogType type)
    {
        // The "[black] " prefix is added while an object named NewBlockLayer exists, so tests can
        // tell what happened behind the black layer.
        logs.Add((GameObject.Find("NewBlockLayer") ? "[black] " : "") + condition);
    }

    /// <summary>
    /// The sorting order given here is what Front compares, so it decides which card counts as the
    /// front one.
    /// </summary>
    static Transform Sprite(string name, Transform parent, float x = 0, float y = 0, int order = 0)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = new Vector3(x, y, 0);
        t.gameObject.AddComponent<SpriteRenderer>().sortingOrder = order;
        return t;
    }

    static void Tap(Transform t)
    {
        // The button is held down for one frame and released on the next, so the press and the
        // release are seen as separate frames.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(t.position));
        Input.SetMouseButton(0, true);
        HostLoop.Frame();
        Input.SetMouseButton(0, false);
        HostLoop.Frame();
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        HostLoop.Frame();
        Input.SetKey(key, false);
        HostLoop.Frame();
    }

    /// <summary>
    /// A touch starts at (540, 900), moves dx pixels sideways on the next frame and then ends. The
    /// 1.2 s run lets the ring finish turning before the test asserts. Negative dx swipes left.
    /// </summary>
    static void Swipe(float dx)
    {
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 900) });
        HostLoop.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(540 + dx, 900) });
        HostLoop.Frame();
        Input.SetTouches();
        HostLoop.Run(1.2f);
    }

    static T Shown<T>(string name = null) where T : Component
    {
        // Returns the first found instance, or only one with the given object name; it returns
        // null when none is found.
        return Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.name == name);
    }

    void Go(string scene)
    {
        // Enters a scene the way the game does, through a Loading instance, then waits for the
        // scene to arrive.
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = scene;
        Arrive(scene);
    }

    static void Arrive(string scene)
    {
        // Waiting for Loading.current to become null as well means the loading screen has
        // finished, not just the scene switch.
        Assert.True(HostLoop.RunUntil(() => SceneName == scene && Loading.current == null, 10f));
    }

    string Front(Transform ring)
    {
        // The front card is the child at sorting order 5 whose name starts with "p"; First throws
        // if there is none.
        return ring.GetComponentsInChildren<SpriteRenderer>().First(r => r.sortingOrder == 5 && r.name.StartsWith("p")).name;
    }

    Transform Card(int i)
    {
        return map.view.transform.Find("p" + i);
    }

    void BuildScene(string scene)
    {
        // Each scene load gets its own camera at z -10 looking at the sprites, plus a canvas and
        // an event system.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        canvas = Ui("Canvas");
        canvas.gameObject.AddComponent<Canvas>();
        canvas.tag = "Canvas";
        new GameObject("EventSystem", typeof(EventSystem));
        var page = new GameObject(scene);
        // The page stays inactive while its components are added and wired, so their startup code
        // first runs on SetActive(true) with every field already set.
        page.SetActive(false);
        if (scene == "HomePage")
        {
            BuildHome(page.transform);
        }
        else if (scene == "Map")
        {
            BuildMap(page.transform);
        }
        page.SetActive(true);
    }

    void BuildHome(Transform page)
    {
        home = page.gameObject.AddComponent<HomeController>();
        home.bgMusic = Resources.Load<AudioClip>("Music/home");
        home.preLoadTextures = new[] { bg };
        home.bottomAnchor = Ui("bottom", canvas);
        var ui = home.uiController = Build<HomeUI>(Ui("HomeUI", page));
        ui.btnSound.gameObject.AddComponent<Toggle>();
        Wire(ui.btnShop, ui.OnClickShop);
        ui.btnShop.anchoredPosition = new Vector2(-400, 800);
        ui.btnRateus.anchoredPosition = new Vector2(400, 800);
        var view = home.viewController = Sprite("HomeView", page).gameObject.AddComponent<HomeView>();
        view.gameObject.AddComponent<SpriteLayerInputManager>();
        view.speed = 0.5f;
        view.rootTrans = Sprite("root", view.transform);
        for (int i = 0; i < 5; i++)
        {
            // Five cards from x -3 to 3 in steps of 1.5, with orders 1, 3, 5, 3, 1, so p3 starts
            // in front. Each card is stored in HomeView's p{n}Trans field by reflection; a missing
            // field would throw here.
            var card = Sprite("p" + (i + 1), view.rootTrans, i * 1.5f - 3, 0, new[] { 1, 3, 5, 3, 1 }[i]);
            Sprite("fg", card);
            typeof(HomeView).GetField(card.name + "Trans").SetValue(view, card);
        }
        // The play button sits at (0, -3) with a collider for taps; its particle child starts
        // inactive and is expected to be playing after a tap.
        var ps = Sprite("ps", Sprite("btnSpr", view.transform, 0, -3));
        ps.parent.gameObject.AddComponent<BoxCollider2D>();
        ps.gameObject.AddComponent<Particle2DSystem>();
        ps.gameObject.AddComponent<ParticleSystem>();
        ps.gameObject.SetActive(false);
        // The logo has a collider for taps and particles; the tap test watches both.
        var logo = Sprite("LogoObj", view.transform, 0, 3.5f).gameObject;
        logo.AddComponent<BoxCollider2D>();
        logo.AddComponent<ParticleSystem>();
    }

    void BuildMap(Transform page)
    {
        map = page.gameObject.AddComponent<MapController>();
        var view = map.view = Sprite("MapView", page).gameObject.AddComponent<MapView>();
        view.fingerTrans = Sprite("finger", view.transform);
        // The cards sit on a diamond: p1 at the bottom with order 5 (front), p2 on the right, p3
        // at the top with order 1 (back), and p4 on the left.
        float[] x = { 0, 2, 0, -2 }, y = { -1, 0, 2, 0 };
        for (int i = 0; i < 4; i++)
        {
            var card = Sprite("p" + (i + 1), view.transform, x[i], y[i], new[] { 5, 3, 1, 3 }[i]);
            var box = card.gameObject.AddComponent<BoxCollider2D>();
            Sprite("fg", card);
            // Each card gets a lock icon named "lock" whose id is the card's name. Clicking the
            // icon sends the card to NextGoGo.
            var icon = new GameObject("lock").AddComponent<UIToolIconButton>();
            icon.transform.SetParent(card, false);
            icon.id = card.name;
            icon.lockType = locks[i];
            icon.iapShopType = IapPopUp.IapShopType.Full_Caracters;
            icon.onClickEvent.AddListener(() => view.NextGoGo(card.gameObject));
            typeof(MapView).GetField(card.name + "Trans").SetValue(view, card);
            // The null-conditional skips a bcd field that MapView does not have, instead of
            // throwing.
            typeof(MapView).GetField("bcd" + (i + 1))?.SetValue(view, box);
        }
        var ui = map.ui = Build<MapUi>(Ui("MapUi", canvas));
        Wire(ui.btnMenu, ui.OnMenuClick);
        Wire(ui.btnHome, ui.OnHomeClick);
        Wire(ui.btnReset, ui.OnResetClick);
    }

    [Fact]
    public void Home_preloads_plays_its_music_and_seeds_the_board_behind_the_Loading_then_turns_the_carousel_and_releases_all_on_leaving()
    {
        // A 4x2 file is written before loading starts, so the width checked below shows the
        // preload read this file.
        Png("home/bg.png", 4, 2);
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = "HomePage";
        // The ranking board is seeded while the loading screen is still up, as the next asserts
        // confirm.
        Assert.True(HostLoop.RunUntil(() => MainRole.Instance.rankInfoList != null));
        Assert.Equal(4, bg.texture.width);
        Assert.NotNull(Loading.current);
        var board = MainRole.Instance.rankInfoList;
        // Thirty entries with ids 10001 to 10030, ranked 1 to 30 from first to last.
        Assert.Equal(Enumerable.Range(10001, 30), board.Select(r => r.Id));
        Assert.Equal("Mary 1|Melissa 30", board[0].name + " " + board[0].rank + "|" + board[29].name + " " + board[29].rank);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip == home.bgMusic && s.isPlaying);
        Assert.Equal(new Vector2(-145, -480), home.bottomAnchor.anchoredPosition);
        Assert.Contains("ModuleManager: enter salon2.0_cover (module ad requested; none is shown)", logs);
        var ui = home.uiController;
        var ring = home.viewController.rootTrans;
        // While Loading is on screen, the rate button is at x -600 instead of the 400 set in
        // BuildHome; it is back at 400 once loading ends.
        Assert.Equal(new Vector2(-600, 800), ui.btnRateus.anchoredPosition);
        // The ring has five children during loading and six afterwards, and it stays at six while
        // turning, so the extra child is added once.
        Assert.Equal(5, ring.childCount);

        Assert.True(HostLoop.RunUntil(() => Loading.current == null));
        Assert.Equal(6, ring.childCount);
        // Front goes p2, then p1, then p5 every 0.8 s, so the ring steps toward lower numbers and
        // wraps from p1 to p5. The front card is scaled to 1.8 with a fully opaque fg.
        HostLoop.Run(0.6f);
        Assert.Equal("p2", Front(ring));
        var front = ring.Find("p2");
        Assert.Equal(new Vector3(1.8f, 1.8f, 1f), front.localScale);
        Assert.Equal(1f, front.Find("fg").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(new Vector2(-400, 800), ui.btnShop.anchoredPosition);
        Assert.Equal(new Vector2(400, 800), ui.btnRateus.anchoredPosition);
        HostLoop.Run(0.8f);
        Assert.Equal("p1", Front(ring));
        HostLoop.Run(0.8f);
        Assert.Equal("p5", Front(ring));
        Assert.Equal(6, ring.childCount);

        // The board entry is changed before a round trip; getting the same list back with the
        // change kept proves returning does not reseed it.
        board[29].name = "Ann";
        Go("Map");
        Assert.False(bg.texture);
        Go("HomePage");
        Assert.Same(board, MainRole.Instance.rankInfoList);
        Assert.Equal("Ann", board[29].name);
        // An unlock event on Home must not write a per-card key.
        Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CARACTERS);
        Assert.False(PlayerPrefs.HasKey("p1"));
    }

    [Fact]
    public void Entering_with_candyAd_shows_an_interstitial_behind_a_black_layer_unless_ads_are_bought_and_ads_move_the_anchor_and_time()
    {
        // Each round comes from the Map with candyAd set, first with ads bought and then without.
        foreach (bool bought in new[] { true, false })
        {
            Go("Map");
            PluginManager.Instance.IsAdRemovedByIAP = bought;
            PlayerPrefs.SetInt("candyAd", 1);
            logs.Clear();
            Go("HomePage");
            // The interstitial is requested once, behind the black layer, only when ads are not
            // bought. The cover module ad is skipped either way, and the flag is reset to 0.
            Assert.Equal(bought ? 0 : 1, logs.Count(l => l == AdShown));
            Assert.DoesNotContain(logs, l => l.Contains("module ad"));
            Assert.Equal(0, PlayerPrefs.GetInt("candyAd"));
            // With ads removed, the bottom anchor sits 100 units lower: -580 instead of -480.
            Assert.Equal(bought ? -580f : -480f, home.bottomAnchor.anchoredPosition.y);
        }
        var pm = PluginManager.Instance;
        // After the loop ads are not bought, yet a closed banner still moves the anchor to -580.
        pm.ReportAdShownAndClosed(AdType.AdTypeBannerAds);
        Assert.Equal(-580f, home.bottomAnchor.anchoredPosition.y);
        float scale = -1;
        // The handler records timeScale while the interstitial is being removed: it is 0 during
        // removal and 1 again afterwards.
        pm.OnAdsWillRemoveHandler += t => scale = Time.timeScale;
        pm.ReportAdShownAndClosed(AdType.AdTypeInterstitialAds);
        Assert.Equal(0f, scale);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Back_key_on_Home_asks_once_no_stays_and_yes_quits_storing_the_quit_time()
    {
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = "HomePage";
        Assert.True(HostLoop.RunUntil(() => home != null));
        // Escape while the loading screen is up opens no dialog.
        Press(KeyCode.Escape);
        Assert.Null(Shown<ConfirmPopUpController>());
        Assert.True(HostLoop.RunUntil(() => Loading.current == null));

        // Two presses give exactly one dialog, so Escape does not stack a second dialog while one
        // is open.
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        var ask = Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        Assert.Equal("Are you sure you want to quit this game?", ask.txtInfo.text);
        ask.OnClickNO();
        // The 0.7 s run lets the dialog close and be destroyed before the checks.
        HostLoop.Run(0.7f);
        Assert.False(ask);
        Assert.DoesNotContain("Application.Quit", logs);

        Press(KeyCode.Escape);
        Shown<ConfirmPopUpController>().OnClickYES();
        HostLoop.Run(0.7f);
        Assert.Contains("Application.Quit", logs);
        // The quit time is stored as whole minutes (Ticks / TicksPerMinute); the range allows the
        // minute to roll over during the test.
        Restart();
        Assert.InRange(PlayerPrefs.GetInt("emotionTime"), DateTime.Now.Ticks / TimeSpan.TicksPerMinute - 1, DateTime.Now.Ticks / TimeSpan.TicksPerMinute);
    }

    [Fact]
    public void Taps_on_Home_bounce_the_logo_and_the_play_button_plays_then_loads_the_Map_once()
    {
        Go("HomePage");
        var view = home.viewController.transform;
        var logo = view.Find("LogoObj");
        // While the logo bounces, its collider is off and its scale is changed; after 0.6 s both
        // are restored.
        Tap(logo);
        Assert.False(logo.GetComponent<Collider2D>().enabled);
        Assert.True(logo.GetComponent<ParticleSystem>().isPlaying);
        Assert.NotEqual(Vector3.one, logo.localScale);
        HostLoop.Run(0.6f);
        Assert.True(logo.GetComponent<Collider2D>().enabled);
        Assert.Equal(Vector3.one, logo.localScale);

        var play = view.Find("btnSpr");
        // Two taps produce one Loading, so the second tap is ignored. Loading appears between 0.45
        // s and 0.55 s after the taps, and the scene is still HomePage 1.3 s later.
        Tap(play);
        Tap(play);
        HostLoop.Run(0.45f);
        Assert.Null(Loading.current);
        HostLoop.Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<Loading>());
        Assert.Equal("Map", Loading.current.nextScene);
        Assert.True(play.Find("ps").GetComponent<ParticleSystem>().isPlaying);
        HostLoop.Run(1.3f);
        Assert.Equal("HomePage", SceneName);
        Arrive("Map");

        Go("HomePage");
        // With the shop opened from its button, a tap on play starts no load, but calling
        // OnPlayClick directly still reaches the Map.
        Click(home.uiController.btnShop);
        play = home.viewController.transform.Find("btnSpr");
        Tap(play);
        HostLoop.Run(0.6f);
        Assert.Null(Loading.current);
        home.viewController.OnPlayClick(play.gameObject);
        Assert.True(HostLoop.RunUntil(() => SceneName == "Map", 3f));
    }

    [Fact]
    public void Map_ring_spins_in_with_a_hand_hint_then_follows_swipes_both_ways()
    {
        // Card p2 gets an Iap lock before the Map is built.
        locks[1] = UIToolIconButton.LockType.Iap;
        Go("Map");
        Assert.Equal("salon2.0_character", ModuleManager.Instance.LastModuleId);
        // A swipe during the opening spin changes nothing: after the spin p1 is in front, p2 is
        // still at its built (2, 0), and the hand hint shows.
        Swipe(-100);
        HostLoop.Run(3.3f);
        Assert.Equal("p1", Front(map.view.transform));
        Assert.Equal(new Vector3(2, 0, 0), Card(2).localPosition);
        Assert.True(map.view.fingerTrans.gameObject.activeSelf);

        // A 100-pixel left swipe turns each card one place: p2 moves to the front spot (0, -1) and
        // p1 moves to (-2, 0). The front card's lock image gets order 5, and the hint is hidden.
        Swipe(-100);
        Assert.Equal("p2", Front(map.view.transform));
        Assert.Equal(new Vector3(0, -1, 0), Card(2).localPosition);
        Assert.Equal(new Vector3(-2, 0, 0), Card(1).localPosition);
        Assert.Equal(5, Card(2).Find("lock/lockImg").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(map.view.fingerTrans.gameObject.activeSelf);
        // A 20-pixel swipe is too short to turn the ring; a 100-pixel right swipe turns it back.
        Swipe(20);
        Assert.Equal("p2", Front(map.view.transform));
        Swipe(100);
        Assert.Equal("p1", Front(map.view.transform));
    }

    [Fact]
    public void Tapping_a_locked_front_card_takes_its_lock_path_and_buying_all_characters_unlocks_the_ring_live()
    {
        // p1 gets a Video lock, p2 FullScreen and p3 Iap; p4 keeps the default.
        locks[0] = UIToolIconButton.LockType.Video;
        locks[1] = UIToolIconButton.LockType.FullScreen;
        locks[2] = UIToolIconButton.LockType.Iap;
        Go("Map");
        // 4.5 s lets the opening spin finish so taps and swipes are not ignored.
        HostLoop.Run(4.5f);
        // The tap on the side card p2 opens nothing; the tap on the front card p1 opens the mini
        // shop for all characters instead of the name prompt.
        Tap(Card(2));
        Tap(Card(1));
        Assert.Equal(IapPopUp.IapShopType.Full_Caracters, Shown<IapPopUp>("MiniIapPopup(Clone)").shopType);
        Assert.Null(Shown<NameController>());

        // With p2 in front, a tap requests exactly one interstitial. Its lock image is removed
        // only one frame after the ad is reported closed.
        Swipe(-100);
        Tap(Card(2));
        Assert.Single(logs, "PluginManager: ad 2722 requested; no ad is shown.");
        Assert.NotNull(Card(2).Find("lock/lockImg"));
        PluginManager.Instance.ReportAdShownAndClosed(AdType.AdTypeInterstitialAds);
        HostLoop.Frame();
        Assert.Null(Card(2).Find("lock/lockImg"));

        // With p3 in front, a tap opens the full shop. Buying all characters closes it and clears
        // the remaining lock images while the Map is open, so the next tap on p3 reaches the name
        // prompt.
        Swipe(-100);
        Tap(Card(3));
        var shop = Shown<IapPopUp>("IapPopUp(Clone)");
        Assert.Equal(IapPopUp.IapShopType.Full_Caracters, shop.shopType);
        HostLoop.Run(1f);
        PluginManager.Instance.ReportPurchase(UnlockManager.all_caracter);
        HostLoop.Run(1f);
        Assert.False(shop);
        Assert.Null(Card(1).Find("lock/lockImg"));
        Assert.Null(Card(3).Find("lock/lockImg"));
        Tap(Card(3));
        HostLoop.Run(0.6f);
        Assert.NotNull(Shown<NameController>());
    }

    [Fact]
    public void Picking_the_front_card_asks_the_name_then_goes_to_MakeUp_with_that_character_and_a_fresh_look()
    {
        // Going through Home seeds the board; the look gets non-default values so the asserts
        // after entering MakeUp show they were reset.
        Go("HomePage");
        Go("Map");
        var look = MainRole.Instance;
        look.top = "BBL1002/DressUp/cloth/cloth_1.png";
        look.hairIndex = 3;
        look.lipstickTex = new Texture2D(1, 1);
        look.lipstickDiy3Tex = new Texture2D(1, 1);
        look.diyShadow = "BBL1002/MakeUp/DIYshadow4/2.png";
        HostLoop.Run(4.5f);
        Swipe(-100);
        // Tapping the front p2 opens the name prompt, which blocks the next swipe. The prompt is
        // pre-filled from the last board entry, and the chosen card is stored as roleAssetPath.
        Tap(Card(2));
        Swipe(-100);
        Assert.Equal("p2", Front(map.view.transform));
        var name = Shown<NameController>();
        Assert.Equal("p2", look.roleAssetPath);
        Assert.Equal("Melissa", name.inputTex.text);

        // The 0.9 s run lets the prompt finish opening before Yes is pressed.
        HostLoop.Run(0.9f);
        name.txt.text = "Ann";
        name.OnYesClick();
        Assert.True(HostLoop.RunUntil(() => SceneName == "MakeUp", 5f));
        // The typed name replaces the last board entry, the one the prompt was filled from.
        Assert.Equal("Ann", look.rankInfoList[29].name);
        // Entering MakeUp empties the top, sets hairIndex to 0, nulls both lipstick textures and
        // sets diyShadow to shadow 11.
        Assert.Equal("|0|True|True|BBL1002/MakeUp/DIYshadow4/11.png", look.top + "|" + look.hairIndex + "|" + (look.lipstickTex == null) + "|" + (look.lipstickDiy3Tex == null) + "|" + look.diyShadow);
    }

    [Fact]
    public void Map_windows_and_the_rate_prompt_freeze_the_ring_until_closed_and_Home_confirmed_starts_the_Home_page()
    {
        Go("Map");
        var ui = map.ui;
        // The menu is opened and a reset prompt is declined; the swipe that follows still leaves
        // p1 in front.
        Click(ui.btnMenu);
        HostLoop.Run(0.6f);
        Click(ui.btnReset);
        Shown<ConfirmPopUpController>().OnClickNO();
        HostLoop.Run(0.7f);
        Swipe(-100);
        HostLoop.Run(2f);
        Assert.Equal("p1", Front(map.view.transform));

        // While the reset prompt is open a swipe is ignored; once the prompt is declined, the same
        // swipe brings p2 to the front.
        Click(ui.btnReset);
        Swipe(-100);
        Assert.Equal("p1", Front(map.view.transform));
        Shown<ConfirmPopUpController>().OnClickNO();
        HostLoop.Run(0.7f);
        Swipe(-100);
        Assert.Equal("p2", Front(map.view.transform));

        // The rate prompt also blocks swipes until it is closed.
        ui.OnRateusClick();
        HostLoop.Run(1.2f);
        Swipe(-100);
        Assert.Equal("p2", Front(map.view.transform));
        Shown<RateUsPopUp>().OnClickClose2();
        HostLoop.Run(0.7f);
        Swipe(-100);
        Assert.Equal("p3", Front(map.view.transform));

        // Confirming Home goes back to HomePage with the ring fully built, and an interstitial is
        // requested behind the black layer.
        Click(ui.btnHome);
        Shown<BackMapAlertPopController>().OnClickYES();
        Arrive("HomePage");
        Assert.Equal(6, home.viewController.rootTrans.childCount);
        Assert.Contains(AdShown, logs);
    }

    [Fact]
    public void Voices_play_on_every_third_call_or_at_once_a_path_counts_as_a_call_and_stop_ends_them()
    {
        Go("Map");
        var heard = new List<string>();
        // Say runs one sound call, records a 1 or 0 for each AudioSource on the map depending on
        // whether it is playing, then stops them all, so calls do not overlap.
        void Say(Action speak)
        {
            speak();
            heard.Add(string.Concat(map.GetComponents<AudioSource>().Select(a => a.isPlaying ? "1" : "0")));
            map.StopSound();
        }
        Say(map.PlayRandomSound);
        Say(map.PlayRandomSound);
        Say(map.PlayRandomSound);
        Say(() => map.PlayAudio("Voices/common 1"));
        Say(map.PlayRandomSound);
        Say(map.PlayRandomSoundImmediately);
        Say(map.PlayRandomSound);
        Say(map.PlayRandomSoundEffect);
        HostLoop.Run(1.1f);
        Say(map.PlayRandomSoundEffect);
        // Reading the expected string in call order: the random sound plays on the 1st call and
        // not on the 2nd or 3rd, the direct path plays, and the next random call plays. The
        // immediate variant plays, the random call after it does not, the first effect sets only
        // the second source playing, and the effect 1.1 s later plays nothing.
        Assert.Equal("1 0 0 1 1 1 0 01 00", string.Join(" ", heard));
    }
}
