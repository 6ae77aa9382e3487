/*
 * Tests the in-app purchase shop, its popups, lock icons and UnlockManager's stored flags, driven
 * through PluginManager's report methods for purchases, restores, rewards, ad closes and app
 * resumes. Setup builds a tagged canvas, registers two hand-built IapPopUp prefabs and a
 * BlockLayer as resources, and records the unlock, popup and map-window events. It runs in the
 * constructor and again after each Restart that is followed by more UI. Shown takes the newest
 * popup, binds its buttons by name and runs time so it finishes showing. Flags packs all purchase
 * state into one string so a single assert checks it.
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

public class ShopTests : GameTest
{
    /// <summary>
    /// Button names equal handler names, because Shown routes each click through SendMessage with
    /// the button's name. The order fixes the field each button is assigned to in Popup; the last
    /// two have no field and are reached through Btn.
    /// </summary>
    static readonly string[] Handlers = { "OnClickClose", "OnClickGetFullVersion", "OnClickGetAllMakeUp", "OnClickGetAllDressUp", "OnClickGetNoAds", "OnClickRestore", "OnClickGetAllCaracter", "OnClickVideo", "OnClickStore" };
    readonly List<string> log = new List<string>();
    readonly List<string> events = new List<string>();
    Transform canvas;
    /// <summary>
    /// Set by the purchase-start hook to whether a BlockLayer existed at the moment the store was
    /// asked.
    /// </summary>
    bool blocked;

    public ShopTests()
    {
        Application.logMessageReceived += Log;
        Setup();
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= Log;
        base.Dispose();
    }

    void Log(string condition, string stackTrace, LogType type)
    {
        log.Add(condition);
    }

    void Setup()
    {
        // Popups are expected to land under this canvas, and Shown reads its last child as the
        // newest one.
        canvas = new GameObject("Canvas") { tag = "Canvas" }.transform;
        Popup("IapPopUp");
        Popup("MiniIapPopup");
        var block = new GameObject("BlockLayer");
        Resources.Register("BlockLayer", block);
        block.AddComponent<BlockLayer>();
        foreach (var e in new[] { "EVENT_UNLOCK_MAKEUP", "EVENT_UNLOCK_DRESSUP", "EVENT_UNLOCK_CARACTERS", "EVENT_POPUP", "MAP_WINDOW_OPEN", "MAP_WINDOW_CLOSE" })
        {
            Messenger.AddListener(e, () => events.Add(e));
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Popup(string path)
    {
        var root = new GameObject(path);
        Resources.Register(path, root);
        var pop = root.AddComponent<IapPopUp>();
        pop.mask = Child(root, "mask").AddComponent<Image>();
        var box = Child(root, "container");
        pop.container = box.AddComponent<RectTransform>();
        Child(box, "Bg");
        // ConvertAll keeps the order of Handlers, so b[0] is close and b[6] is the character pack.
        var b = Array.ConvertAll(Handlers, h => Child(box, h).AddComponent<Button>());
        pop.btnClose = b[0]; pop.btnFullVersion = b[1]; pop.btnAllLevel = b[2]; pop.btnAllContent = b[3];
        pop.btnNoAds = b[4]; pop.btnRestore = b[5]; pop.btnCaracter = b[6];
    }

    // The newest popup on the canvas, its buttons bound by name as in the prefab, shown in.
    IapPopUp Shown()
    {
        // The last child is the popup most recently added to the canvas.
        var pop = canvas.GetChild(canvas.childCount - 1).GetComponent<IapPopUp>();
        foreach (var b in pop.GetComponentsInChildren<Button>(true))
        {
            // Each lambda captures its own loop variable, so every button sends its own name.
            b.onClick.AddListener(() => pop.SendMessage(b.name));
        }
        // Two seconds lets the popup finish its show-in before the test clicks anything.
        HostLoop.Run(2f);
        // A hook is added on every Shown call; they all write the same value, so extra ones do not
        // change the result.
        PluginManager.Instance.OnStartIapEvent += () => blocked = UnityEngine.Object.FindObjectOfType<BlockLayer>() != null;
        return pop;
    }

    static Button Btn(IapPopUp pop, string handler)
    {
        return pop.container.Find(handler).GetComponent<Button>();
    }

    /// <summary>
    /// The object stays inactive while every RectTransform field is filled with a child carrying a
    /// Toggle, so the component only becomes active once those fields are set.
    /// </summary>
    static T Ui<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var ui = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(RectTransform)))
        {
            var c = Child(go, f.Name);
            c.AddComponent<Toggle>();
            f.SetValue(ui, c.AddComponent<RectTransform>());
        }
        go.SetActive(true);
        return ui;
    }

    ToolIconButton ToolIcon(string id, ToolIconButton.LockType lockType, IapPopUp.IapShopType shop = IapPopUp.IapShopType.Full_MakeUp)
    {
        var icon = Child(canvas.gameObject, id).AddComponent<ToolIconButton>();
        icon.id = id;
        icon.lockType = lockType;
        icon.iapShopType = shop;
        icon.iapUnlockSprite = Resources.Load<Sprite>("UI/lock");
        icon.adUnlockSprite = Resources.Load<Sprite>("UI/video");
        return icon;
    }

    UIToolIconButton UiIcon(string id, UIToolIconButton.LockType lockType, IapPopUp.IapShopType shop = IapPopUp.IapShopType.Full_MakeUp)
    {
        var icon = Child(canvas.gameObject, id).AddComponent<UIToolIconButton>();
        icon.id = id;
        icon.lockType = lockType;
        icon.iapShopType = shop;
        icon.iapUnlockSprite = Resources.Load<Sprite>("UI/lock");
        icon.adUnlockSprite = Resources.Load<Sprite>("UI/video");
        return icon;
    }

    static UIToolIconButton Trigger(UIToolIconButton icon)
    {
        // An EventTrigger entry routes pointer clicks to the icon's OnPointerClick, which the icon
        // does not receive otherwise in these tests.
        var entry = new EventTrigger.Entry();
        entry.callback.AddListener(icon.OnPointerClick);
        icon.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
        return icon;
    }

    /// <summary>
    /// Digits for full version, dress-up, make-up and characters, then A if ads were removed by
    /// purchase; after the dress-up purchase alone this reads "0100-".
    /// </summary>
    static string Flags()
    {
        var keys = new[] { UnlockManager.full_version, UnlockManager.all_dressup, UnlockManager.all_makeup, UnlockManager.all_caracter };
        return string.Concat(keys.Select(k => PlayerPrefs.GetInt(k, 0))) + (PluginManager.Instance.IsAdRemovedByIAP ? "A" : "-");
    }

    [Fact]
    public void Shop_opens_from_home_map_and_page_menus_and_closes()
    {
        Ui<HomeUI>().OnClickShop();
        var pop = Shown();
        // Opening from home fires EVENT_POPUP and closing ends with MAP_WINDOW_CLOSE. Opening from
        // the map first fires MAP_WINDOW_OPEN, and the last two opens leave two popups alive.
        Assert.True(pop.enabled);
        Assert.Equal(Vector3.one, pop.btnCaracter.transform.localScale);
        Assert.Equal(new[] { "EVENT_POPUP" }, events);
        Content.Click(pop.btnClose);
        HostLoop.Run(2f);
        Assert.True(pop == null);
        Assert.Equal("MAP_WINDOW_CLOSE", events.Last());

        Ui<MapUi>().OnShopClick();
        Assert.Equal("MAP_WINDOW_OPEN", events.Last());
        Shown();
        Ui<CommonUIManager>().OnClickShop();
        Shown();
        Assert.Equal(2, canvas.GetComponentsInChildren<IapPopUp>().Length);
    }

    [Fact]
    public void Each_buy_button_asks_the_store_and_only_a_reported_purchase_unlocks_its_pack()
    {
        Ui<CommonUIManager>().OnClickShop();
        var pop = Shown();
        // Offline, the click only raises the network alert. Online, it logs a purchase for the id
        // with a BlockLayer already up, and the layer is gone a second later. Flags change only
        // after ReportPurchase, and a third click gets the already-purchased alert without a new
        // purchase.
        void Buy(Button button, string id, string unlocked, string flags)
        {
            string before = Flags();
            log.Clear();
            events.Clear();
            PluginManager.netAvailable = false;
            Content.Click(button);
            Assert.Equal("Network is NOT available.", PluginManager.Instance.internalSDk.LastAlert);
            Assert.DoesNotContain(log, l => l.Contains("purchase "));
            PluginManager.netAvailable = true;
            blocked = false;
            Content.Click(button);
            Assert.Contains(log, l => l.Contains("purchase " + id + " ("));
            Assert.True(blocked);
            HostLoop.Run(1f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
            Assert.Equal(before, Flags());
            PluginManager.Instance.ReportPurchase(id);
            Assert.Equal(unlocked, string.Join(" ", events));
            Assert.Equal(flags, Flags());
            log.Clear();
            Content.Click(button);
            Assert.StartsWith("You've already purchased", PluginManager.Instance.internalSDk.LastAlert);
            Assert.DoesNotContain(log, l => l.Contains("purchase "));
        }
        // Flags build up across the calls: "0100-", "0110-", "0111-", then "0111A" once ads are
        // removed.
        Buy(pop.btnAllContent, UnlockManager.all_dressup, "EVENT_UNLOCK_DRESSUP", "0100-");
        Buy(pop.btnAllLevel, UnlockManager.all_makeup, "EVENT_UNLOCK_MAKEUP", "0110-");
        Buy(pop.btnCaracter, UnlockManager.all_caracter, "EVENT_UNLOCK_CARACTERS", "0111-");
        Buy(pop.btnNoAds, UnlockManager.no_ads, "", "0111A");

        // The flags survive a restart. After DeleteAll the full version sets only its own digit
        // but fires all three unlock events, and GetUnlockAllCaracter still reports true.
        Restart();
        Setup();
        Assert.Equal("0111A", Flags());
        PlayerPrefs.DeleteAll();
        Ui<CommonUIManager>().OnClickShop();
        pop = Shown();
        Buy(pop.btnFullVersion, UnlockManager.full_version, "EVENT_UNLOCK_MAKEUP EVENT_UNLOCK_DRESSUP EVENT_UNLOCK_CARACTERS", "1000A");
        Restart();
        Assert.Equal("1000A", Flags());
        Assert.True(UnlockManager.instance.GetUnlockAllCaracter());
    }

    [Fact]
    public void Restore_asks_the_store_and_unlocks_each_restored_id()
    {
        Ui<CommonUIManager>().OnClickShop();
        var pop = Shown();
        // The first click logs the restore request. After a second click and 1 s the block layer
        // is gone, and nothing unlocks until ReportRestore.
        Content.Click(pop.btnRestore);
        Assert.Contains(log, l => l.Contains("restore requested"));
        HostLoop.Run(0.2f);
        Content.Click(pop.btnRestore);
        HostLoop.Run(1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        Assert.Equal("0000-", Flags());
        // The id from another game is ignored. No_ads sets A without firing an event, so only
        // make-up adds an event after the opening EVENT_POPUP.
        PluginManager.Instance.ReportRestore(UnlockManager.all_makeup, "other.game.item", UnlockManager.no_ads);
        Assert.Equal("0010A", Flags());
        Assert.Equal(new[] { "EVENT_POPUP", "EVENT_UNLOCK_MAKEUP" }, events);
        // Characters and the full version add their digits: "1011A".
        PluginManager.Instance.ReportRestore(UnlockManager.all_caracter, UnlockManager.full_version);
        Assert.Equal("1011A", Flags());
    }

    [Fact]
    public void Locked_tool_icon_sends_clicks_to_its_shop_until_unlocked()
    {
        var icon = ToolIcon("skirt7", ToolIconButton.LockType.Iap, IapPopUp.IapShopType.Full_DressUp);
        int clicks = 0;
        icon.onClickEvent.AddListener(() => clicks++);
        // The character card opens the shop on its own pack. The locked tool icon holds back its
        // click event and opens the full shop, where the make-up button is hidden for a dress-up
        // pack.
        var card = Trigger(UiIcon("p2", UIToolIconButton.LockType.Iap, IapPopUp.IapShopType.Full_Caracters));
        HostLoop.Frame();
        Content.Click(card);
        Assert.Equal(IapPopUp.IapShopType.Full_Caracters, Shown().shopType);
        Assert.NotNull(icon.transform.Find("lockImg").GetComponent<Image>());
        Content.Click(icon);
        Assert.Equal(0, clicks);
        var shop = Shown();
        Assert.Equal("IapPopUp(Clone)", shop.name);
        Assert.Equal(IapPopUp.IapShopType.Full_DressUp, shop.shopType);
        Assert.False(shop.btnAllLevel.gameObject.activeSelf);

        // Unlock removes the lock image after a frame, and from then on clicks reach onClickEvent.
        // The unlock is stored, so an icon rebuilt after a restart is open at once.
        icon.Unlock();
        HostLoop.Frame();
        Assert.Null(icon.transform.Find("lockImg"));
        Content.Click(icon);
        Assert.Equal(1, clicks);
        Restart();
        Setup();
        icon = ToolIcon("skirt7", ToolIconButton.LockType.Iap, IapPopUp.IapShopType.Full_DressUp);
        HostLoop.Frame();
        Assert.Null(icon.transform.Find("lockImg"));
    }

    [Fact]
    public void Video_icon_opens_the_mini_popup_and_only_a_reported_reward_unlocks_that_item()
    {
        // A second video icon with another id shows that a reward unlocks only the item it names.
        var other = UiIcon("eye4", UIToolIconButton.LockType.Video);
        var icon = UiIcon("eye3", UIToolIconButton.LockType.Video);
        int clicks = 0;
        icon.onClickEvent.AddListener(() => clicks++);
        Trigger(icon);
        HostLoop.Frame();
        Assert.NotNull(icon.transform.Find("lockImg").GetComponent<SpriteRenderer>());
        Content.Click(icon);
        var mini = Shown();
        Assert.Equal("MiniIapPopup(Clone)", mini.name);

        var pm = PluginManager.Instance;
        // While no rewarded video is ready, a reported reward unlocks nothing and stores nothing.
        Content.Click(Btn(mini, "OnClickVideo"));
        pm.ReportReward("eye3", 1, false);
        HostLoop.Run(1f);
        Assert.NotNull(icon.transform.Find("lockImg"));
        Assert.False(PlayerPrefs.HasKey("eye3"));

        // Once a video is ready, the reward closes the mini popup, removes the lock and stores the
        // unlock time as ticks within the last minute.
        pm.rewardedVideoReady = true;
        Content.Click(Btn(mini, "OnClickVideo"));
        pm.ReportReward("eye3", 1, false);
        HostLoop.Run(1f);
        Assert.True(mini == null);
        Assert.Null(icon.transform.Find("lockImg"));
        Assert.InRange(DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("eye3")), 0, TimeSpan.TicksPerMinute);
        Assert.NotNull(other.transform.Find("lockImg"));
        Content.Click(icon);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void FullScreen_icon_unlocks_only_when_an_interstitial_closes()
    {
        var icon = ToolIcon("bag2", ToolIconButton.LockType.FullScreen);
        HostLoop.Frame();
        // A click requests the interstitial. A banner close leaves the icon locked, while an
        // interstitial close unlocks it and stores a value under its id.
        Content.Click(icon);
        Assert.Contains(log, l => l.Contains("ad 2722 requested"));
        PluginManager.Instance.ReportAdShownAndClosed(AdType.AdTypeBannerAds);
        HostLoop.Frame();
        Assert.NotNull(icon.transform.Find("lockImg"));
        PluginManager.Instance.ReportAdShownAndClosed(AdType.AdTypeInterstitialAds);
        HostLoop.Frame();
        Assert.Null(icon.transform.Find("lockImg"));
        Assert.True(PlayerPrefs.HasKey("bag2"));
    }

    [Fact]
    public void Resume_shows_an_interstitial_behind_a_block_layer_unless_ads_were_bought()
    {
        Assert.NotNull(ADFix.GlobalManager.Instance);
        SceneManager.LoadScene("HomePage");
        HostLoop.Frame();
        // Built from the BackFrom location value so the test matches the request line for a resume
        // ad.
        string ad = "ad " + (int)AdShowLocation.BackFrom + " requested";
        // A resume puts a block layer up at once and requests the ad on the next frame, when the
        // layer is removed. With ads bought, neither happens.
        PluginManager.Instance.ReportAppResumed();
        Assert.NotNull(GameObject.Find("NewBlockLayer"));
        Assert.DoesNotContain(log, l => l.Contains(ad));
        HostLoop.Frame();
        Assert.Contains(log, l => l.Contains(ad));
        Assert.Null(GameObject.Find("NewBlockLayer"));

        PluginManager.Instance.IsAdRemovedByIAP = true;
        log.Clear();
        PluginManager.Instance.ReportAppResumed();
        Assert.Null(GameObject.Find("NewBlockLayer"));
        HostLoop.Frame();
        Assert.DoesNotContain(log, l => l.Contains(ad));
    }

    [Fact]
    public void A_pack_unlocks_only_its_own_icons_the_full_version_all_and_the_map_level_only_rises()
    {
        var um = UnlockManager.instance;
        var shops = new[] { IapPopUp.IapShopType.Full_MakeUp, IapPopUp.IapShopType.Full_DressUp, IapPopUp.IapShopType.Full_Caracters };
        // For each shop type, t marks the tool icon as open and u the UI icon, and a final m marks
        // the beach scene; so "----tu-" means only the character icons are open.
        string Open() => string.Concat(shops.Select(s => (um.GetSideIconUnlockStatus(ToolIcon("", ToolIconButton.LockType.Iap, s)) ? "t" : "-")
            + (um.GetSideIconUnlockStatusByUi(UiIcon("", UIToolIconButton.LockType.Iap, s)) ? "u" : "-"))) + (um.GetMapSceneUnlockStatus("beach") ? "m" : "-");
        Assert.Equal("-------", Open());
        um.SaveUnlockAllCaracter();
        Assert.Equal("----tu-", Open());
        um.SaveUnlockAllDressUp();
        // The dress-up pack also opens the beach scene, while the full version opens every icon.
        Assert.Equal("--tutum", Open());
        PlayerPrefs.DeleteAll();
        um.SaveUnlockFullVersion();
        Assert.Equal("tututum", Open());
        // Setting a lower level after a higher one leaves the stored level at 3.
        um.SetMapLevel(3);
        um.SetMapLevel(2);
        Assert.Equal(3, um.GetUnlockMapLevel());
    }

    [Fact]
    public void An_icon_unlock_lasts_24_hours()
    {
        var tool = ToolIcon("hat1", ToolIconButton.LockType.Video);
        var ui = UiIcon("hat1", UIToolIconButton.LockType.Video);
        // Stores the unlock time at the given number of hours from now and reads both icons: 23
        // hours back still counts as unlocked, 25 hours back does not.
        string At(double hours)
        {
            PlayerPrefs.SetString("hat1", DateTime.Now.AddHours(hours).Ticks.ToString());
            return UnlockManager.instance.GetSideIconUnlockStatus(tool) + "," + UnlockManager.instance.GetSideIconUnlockStatusByUi(ui);
        }
        Assert.Equal("True,True", At(-23));
        Assert.Equal("False,False", At(-25));
    }
}
