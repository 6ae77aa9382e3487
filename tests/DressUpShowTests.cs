/*
 * Drives the makeup, dress-up and show-time pages end to end. The constructor registers the
 * prefabs the game loads (four characters, two votes, two score cards, the rank board, the confirm
 * and shop pop-ups) and the default outfit art. It also hooks sceneLoaded so that Build recreates
 * each scene's controller, view and UI on every load. Tests move between pages with Go, Messenger
 * events or button clicks, then call Arrive, which waits on the load counter and the Loading
 * screen before asserting. Listen records Messenger events in sent, which Like checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class DressUpShowTests : GameTest
{
    /// <summary>
    /// Art folder under the streaming assets; Urls("cloth/cloth_1") gives
    /// "BBL1002/DressUp/cloth/cloth_1.png", the form the tests expect in sprites and MainRole
    /// fields.
    /// </summary>
    const string D = "BBL1002/DressUp/";
    /// <summary>
    /// Every painter layer except eyeShadowDiy4, whose restore is checked as a worn sprite instead
    /// of as painted pixels.
    /// </summary>
    static readonly string[] Saved = Content.PainterLayers.Where(l => l != "eyeShadowDiy4").ToArray();
    readonly List<string> sent = new List<string>();
    /// <summary>
    /// Counts scene builds; Arrive compares it with the count at its call to tell that a new scene
    /// has loaded.
    /// </summary>
    int loads;

    public DressUpShowTests()
    {
        Screen.SetResolution(64, 48, false);
        foreach (string p in new[] { "p1", "p2", "p3", "p4" })
        {
            foreach (var rtp in Content.Character(p).GetComponentsInChildren<RenderTexturePainter>())
            {
                rtp.isShowSource = true;
            }
        }
        // Each prefab is registered under the Resources path the game loads it by, such as
        // SSMuMakeUp for the rank board.
        Vote<VoteByMakeUp>("SSMu");
        Vote<VoteByDressUp>("SSMuByDressUp");
        Card<VoteMiddle>("SStepMu");
        Card<VoteMiddleByDressUp>("SStepMuByDressUp");
        Rank();
        Content.Build<ConfirmPopUpController>(Content.Prefab("ConfirmPopUp"));
        Content.Build<IapPopUp>(Content.Prefab("IapPopUp"));
        // The default top, bottom and shoes that the restore test expects on a girl who never
        // chose them.
        Png("cloth/cloth_1", "jeans/jeans_1", "shoes/shoes_1");
        // Each scene load runs Build, so the content is there as soon as the scene becomes active.
        SceneManager.sceneLoaded += (s, m) => Build(s.name);
    }

    static void Seed()
    {
        // The vote, score and rank tests run HomeView.PreLoad on a fresh HomeView before going to
        // a page.
        new GameObject("HomeView").AddComponent<HomeView>().PreLoad();
    }

    static string[] Urls(params string[] names)
    {
        return names.Select(n => D + n + ".png").ToArray();
    }

    static void Png(params string[] names)
    {
        foreach (var url in Urls(names))
        {
            Content.Png(url, 2, 2);
        }
    }

    static void Vote<T>(string path) where T : Component
    {
        var v = Content.Build<T>(Content.Prefab(path));
        // lightObjList is read by reflection as the list Like counts; each of the five slots gets
        // a particle child and an unlit star.
        var stars = (List<GameObject>)typeof(T).GetField("lightObjList").GetValue(v);
        for (int i = 0; i < 5; i++)
        {
            var slot = Content.Ui("slot" + i, v.transform);
            Content.Ui("ps1", slot).gameObject.AddComponent<ParticleSystem>();
            stars.Add(Content.Ui("star", slot).gameObject);
            stars[i].SetActive(false);
        }
    }

    static void Card<T>(string path) where T : Component
    {
        var c = Content.Build<T>(Content.Prefab(path));
        ((RawImage)typeof(T).GetField("img1").GetValue(c)).gameObject.AddComponent<AspectRatioFitter>();
        // Adds the children looked up under the card's tt and container fields, after the
        // AspectRatioFitter on img1; ScoreThenRank reaches the button at container/Next.
        Content.Ui("ps", (Transform)typeof(T).GetField("tt").GetValue(c)).gameObject.AddComponent<ParticleSystem>();
        Content.Ui("Next", (Transform)typeof(T).GetField("container").GetValue(c)).gameObject.AddComponent<Button>();
    }

    static void Rank()
    {
        var r = Content.Build<MyRank>(Content.Prefab("SSMuMakeUp"));
        // Thirty rows, one per board entry, each holding the children the rank test reads: txt2
        // for the rank text and bg2/UI for the player's avatar.
        for (int i = 0; i < 30; i++)
        {
            var row = Content.Ui("row" + i, r.rankRoot);
            row.localPosition = Slot(i);
            row.gameObject.AddComponent<RankInfo>();
            Content.Ui("txt", row).gameObject.AddComponent<Text>();
            Content.Ui("txt2", row).gameObject.AddComponent<Text>();
            Content.Ui("bg3", row).gameObject.AddComponent<Image>();
            Content.Ui("UI", Content.Ui("bg2", row)).gameObject.AddComponent<Image>();
        }
    }

    static Vector3 Slot(int i)
    {
        // Rows sit 40 units apart going down: rank 1 (i = 0) at y 0, rank 30 (i = 29) at y -1160.
        return new Vector3(0, -40 * i, 0);
    }

    // The scene's content, built as the scene file would hold it.
    void Build(string scene)
    {
        // Runs for every scene loaded, so each scene gets a fresh canvas and main camera; only
        // MakeUp, DressUp and ShowTime get a controller.
        loads++;
        var canvas = Content.Canvas();
        Content.MainCamera();
        if (scene == "MakeUp")
        {
            var c = new GameObject("MakeUpController").AddComponent<MakeUpController>();
            // The view sits at the root path /MakeUpView with a CaracterObj child, where Girl
            // later finds the character.
            c.view = Content.Build<MakeUpView>(Content.Path("/MakeUpView"));
            Content.Path("/MakeUpView/CaracterObj");
            c.ui = Content.Build<MakeUpUi>(Content.Ui("MakeUpUi", canvas));
            Object.DestroyImmediate(c.ui.targetTrans.gameObject);
        }
        else if (scene == "DressUp")
        {
            var c = new GameObject("DressUpController").AddComponent<DressUpController>();
            c.view = Content.Build<DressUpView>(Content.Path("/DressUpView"));
            Content.Path("/DressUpView/CaracterObj");
            c.ui = Content.Build<DressUpUi>(Content.Ui("DressUpUi", canvas));
            c.view.UIList.Add(c.ui.uiBar.gameObject);
            // Bound the way the scene's inspector would bind them: btn1 goes back and btn2 goes
            // on, and the tests reach both through Content.Click.
            c.ui.btn1.onClick.AddListener(c.ui.OnClickDressUpBack);
            c.ui.btn2.onClick.AddListener(c.ui.OnClickDressUpNext);
            // One button in each scroll list, so the Finish check can see both lists disabled.
            Content.Ui("tab", c.ui.firstContent).gameObject.AddComponent<Button>();
            Content.Ui("item", c.ui.secondContent).gameObject.AddComponent<Button>();
        }
        else if (scene == "ShowTime")
        {
            var c = new GameObject("ShowTimeController").AddComponent<ShowTimeController>();
            var root = Content.Path("/ShowTimeView");
            c.view = root.gameObject.AddComponent<ShowTimeView>();
            Content.Path("/ShowTimeView/CaracterObj");
            for (int i = 1; i <= 4; i++)
            {
                // show1 to show4 stand for the four outfit groups; after a restore only show1
                // should be active.
                c.view.showObjList.Add(Content.Child("show" + i, root).gameObject);
            }
            // Each SpriteRenderer field gets a parent named after it plus "Item", holding a hidden
            // font child; the show-time check reads that font through the renderer's parent.
            foreach (var f in typeof(ShowTimeView).GetFields().Where(f => f.FieldType == typeof(SpriteRenderer)))
            {
                var slot = Content.Child(f.Name + "Item", root);
                Content.Child("font", slot).gameObject.SetActive(false);
                f.SetValue(c.view, Content.Child(f.Name, slot).gameObject.AddComponent<SpriteRenderer>());
            }
            Content.Child("spr2", c.view.jSr.transform).gameObject.AddComponent<SpriteRenderer>();
            c.ui = Content.Build<ShowTimeUi>(Content.Ui("ShowTimeUi", canvas));
            c.ui.btn1.onClick.AddListener(c.ui.OnClickShowTimeBack);
            c.ui.btn2.onClick.AddListener(c.ui.OnClickShowTimeNext);
        }
    }

    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    void Arrive(string scene)
    {
        int before = loads;
        // The count is taken at the call, so a scene loaded earlier does not count. The wait ends
        // once Build has run again and no Loading is left, within 10 s, and one more frame lets
        // the new scene start.
        Assert.True(HostLoop.RunUntil(() => loads > before && Loading.current == null, 10f));
        Assert.Equal(scene, Scene);
        HostLoop.Frame();
    }

    void Go(string scene)
    {
        // A fresh Loading from its prefab carries out the scene change.
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = scene;
        Arrive(scene);
    }

    void Listen(string name)
    {
        Messenger.AddListener(name, () => sent.Add(name));
    }

    static T Shown<T>() where T : Object
    {
        // Waits up to 3 s for an object of the type to appear and fails the test otherwise.
        Assert.True(HostLoop.RunUntil(() => Object.FindObjectOfType<T>() != null, 3f));
        return Object.FindObjectOfType<T>();
    }

    static Transform Girl(string view)
    {
        // The character is the first child of the view's CaracterObj.
        return GameObject.Find("/" + view + "/CaracterObj").transform.GetChild(0);
    }

    static string Worn(Transform girl, string slot)
    {
        var s = girl.Find(slot).GetComponent<SpriteRenderer>().sprite;
        // A slot's item is its sprite's texture name, or null when the slot is empty; the tests
        // expect full art paths here.
        return s ? s.texture.name : null;
    }

    static Color32 Pixel(Transform girl, string layer)
    {
        // Reads pixel (1, 1) of the layer's render texture through RenderTexturePainter.Readable.
        return RenderTexturePainter.Readable(girl.Find(layer).GetComponent<RenderTexturePainter>().renderTexture).GetPixel(1, 1);
    }

    static Color32 Mark(int i)
    {
        // One colour per layer index: Mark(0) is (0, 200, 255) and Mark(3) is (30, 200, 225), so
        // the fifteen saved layers all get different colours.
        return new Color32((byte)(10 * i), 200, (byte)(255 - 10 * i), 255);
    }

    static bool[] Groups(Transform girl)
    {
        return Enumerable.Range(1, 4).Select(i => girl.Find("dress" + i + "Obj").gameObject.activeSelf).ToArray();
    }

    static bool[] Group(int i)
    {
        // Only entry i is true: Group(2) is false, false, true, false, which is compared with the
        // active flags of dress1Obj to dress4Obj.
        return Enumerable.Range(0, 4).Select(k => k == i).ToArray();
    }

    // Likes until the vote ends: one star per like, both buttons off until that star lights, the event only with the last.
    void Like(Transform vote, Button a, Button b, List<GameObject> stars, UnityAction onLike)
    {
        Listen("GO_TO_MAKEUP_VOTE");
        a.onClick.AddListener(onLike);
        b.onClick.AddListener(onLike);
        // With five stars the loop runs four times. After likes one to three, that many stars are
        // lit and no event has been sent; the fourth like lights all five and sends
        // GO_TO_MAKEUP_VOTE once.
        for (int n = 1; n < stars.Count; n++)
        {
            HostLoop.Run(3f);
            Assert.Equal(Vector3.one * 120f, a.transform.localScale);
            Assert.True(vote.Find("delete1").localScale.x > 1f && vote.Find("delete2").localScale.x > 1f);
            // Both buttons are clicked in the same frame, in alternating order, and the star count
            // shows that the pair still counts as one like.
            Content.Click(n % 2 == 0 ? a : b);
            Content.Click(n % 2 == 0 ? b : a);
            HostLoop.Run(0.6f);
            bool last = n == stars.Count - 1;
            Assert.Equal(last ? stars.Count : n, stars.Count(s => s.activeSelf));
            Assert.Equal(last ? 1 : 0, sent.Count);
        }
        // A click after the vote has ended sends nothing more, and within 1 s the vote object is
        // destroyed, which Unity's == null reports.
        Content.Click(a);
        HostLoop.Run(1f);
        Assert.Single(sent);
        Assert.True(vote == null);
    }

    // The score card (tested on its own) passes on to the rank, which offers to go on after 3 s.
    MyRank ScoreThenRank<TCard>(bool makeUp) where TCard : Component
    {
        var card = Shown<TCard>();
        var next = card.transform.Find("container/Next").GetComponent<Button>();
        // SendMessage calls OnClickNext by name, with the Next button as its argument.
        card.SendMessage("OnClickNext", next);
        var rank = Shown<MyRank>();
        // 3.9 s covers the 3 s wait; the makeUp flag then picks which of d1Obj and d2Obj must be
        // showing.
        HostLoop.Run(3.9f);
        Assert.Equal(makeUp, rank.d1Obj.activeSelf);
        Assert.Equal(!makeUp, rank.d2Obj.activeSelf);
        return rank;
    }

    // "No" plays the page again; "Yes" at its next rank goes on.
    void AgainThenOn(MyRank rank, string page, string next)
    {
        rank.OnNoClick();
        Arrive(page);
        // The rank is opened again with GO_TO_MAKEUP_RANK, the event the tests use on both pages.
        Messenger.DispatchEvent("GO_TO_MAKEUP_RANK");
        rank = Shown<MyRank>();
        HostLoop.Run(3.9f);
        rank.OnYesClick();
        Arrive(next);
    }

    [Fact]
    public void MakeUp_vote_lights_a_star_per_like_ends_on_the_last_and_the_rank_plays_MakeUp_again_or_goes_to_DressUp()
    {
        Seed();
        Go("MakeUp");
        var vote = VoteByMakeUp.CreateAlert();
        vote.Show();
        Assert.Equal("salon2.0_noncore_vote", ModuleManager.Instance.LastModuleId);
        Like(vote.transform, vote.likeBtn1, vote.likeBtn2, vote.lightObjList, vote.OnLikeClick);

        AgainThenOn(ScoreThenRank<VoteMiddle>(true), "MakeUp", "DressUp");
    }

    [Fact]
    public void Each_rank_the_player_climbs_two_to_four_places_the_rows_between_step_down_and_the_board_stays_the_30_entries()
    {
        Seed();
        Go("MakeUp");
        for (int round = 0; round < 16; round++)
        {
            // The player has id 10030; before maps each id to its rank ahead of this round.
            var before = MainRole.Instance.rankInfoList.ToDictionary(r => r.Id, r => int.Parse(r.rank));
            int was = before[10030];
            Messenger.DispatchEvent("GO_TO_MAKEUP_RANK");
            var rank = Shown<MyRank>();
            HostLoop.Run(1.6f);
            var board = MainRole.Instance.rankInfoList;
            int now = int.Parse(board.Single(r => r.Id == 10030).rank);
            // The climb is two to four places, capped at reaching first: from rank 3 it is exactly
            // 2, and from rank 1 it is 0. From 30, fifteen rounds of at least two places reach
            // first (30, 28, ..., 2, then 1), so sixteen rounds are enough for the final check.
            Assert.InRange(was - now, Math.Min(2, was - 1), Math.Min(4, was - 1));
            foreach (var r in board.Where(r => r.Id != 10030))
            {
                int old = before[r.Id];
                // The entries the player passed each move down one place: going from 30 to 27
                // turns ranks 27, 28 and 29 into 28, 29 and 30, and the rest keep their ranks.
                Assert.Equal(old >= now && old < was ? old + 1 : old, int.Parse(r.rank));
            }
            Assert.Equal(Enumerable.Range(1, 30), board.Select(r => int.Parse(r.rank)));
            Assert.Equal(Enumerable.Range(10001, 30), board.Select(r => r.Id).OrderBy(i => i));
            var rows = rank.rankRoot.GetComponentsInChildren<RankInfo>();
            // The player's row shows MainRole's avatar texture at bg2/UI.
            Assert.Same(MainRole.Instance.roleTxTex, rows.Single(r => r.Id == 10030).transform.Find("bg2/UI").GetComponent<Image>().sprite.texture);
            foreach (var row in rows)
            {
                Assert.Equal(row.rank, row.transform.Find("txt2").GetComponent<Text>().text);
                // Each row is moved to its rank's slot, so the rows follow the board order.
                Assert.Equal(Slot(int.Parse(row.rank) - 1), row.transform.localPosition);
            }
            rank.OnClickClose();
            HostLoop.Run(1.2f);
        }
        Assert.Equal("1", MainRole.Instance.rankInfoList[0].rank);
        Assert.Equal("Melissa", MainRole.Instance.rankInfoList[0].name);
    }

    [Fact]
    public void The_votes_score_cards_and_rank_call_back_what_Show_was_given_as_they_close()
    {
        Seed();
        Go("MakeUp");
        var got = new List<bool>();
        var vote = VoteByMakeUp.CreateAlert();
        vote.Show(got.Add);
        vote.OnClickNext();
        var dressVote = VoteByDressUp.CreateAlert();
        dressVote.Show(got.Add);
        dressVote.OnClickNext();
        var card = VoteMiddle.CreateAlert();
        card.Show(got.Add);
        card.OnClickClose();
        var dressCard = VoteMiddleByDressUp.CreateAlert();
        dressCard.Show(got.Add);
        dressCard.OnClickClose();
        // Votes and score cards each report true as they close.
        Assert.Equal(new[] { true, true, true, true }, got);
        foreach (string page in new[] { "MakeUp", "DressUp" })
        {
            var rank = MyRank.CreateAlert();
            rank.Show(got.Add);
            HostLoop.Run(3.9f);
            if (page == "MakeUp") rank.OnNoClick(); else rank.OnYesClick();
            Arrive(page);
        }
        // On the rank board, No reports false and Yes reports true.
        Assert.Equal(new[] { true, true, true, true, false, true }, got);
    }

    [Fact]
    public void A_board_of_the_top_20_without_the_player_row_still_offers_to_go_on()
    {
        Seed();
        Go("MakeUp");
        var rows = Resources.Load<MyRank>("SSMuMakeUp").rankRoot;
        // Destroys the row at index 20 until only 20 rows remain in the registered prefab, so the
        // board holds the top 20 and no row for the player at rank 30.
        while (rows.childCount > 20)
        {
            Object.DestroyImmediate(rows.GetChild(20).gameObject);
        }
        Messenger.DispatchEvent("GO_TO_MAKEUP_RANK");
        var rank = Shown<MyRank>();
        HostLoop.Run(3.9f);
        Assert.True(rank.d1Obj.activeSelf);
        Assert.False(rank.d2Obj.activeSelf);
        Assert.Equal("30", MainRole.Instance.rankInfoList.Single(r => r.Id == 10030).rank);
    }

    [Fact]
    public void What_MakeUp_saved_is_what_DressUp_ShowTime_and_MakeUp_again_restore_with_the_default_outfit_filled_in()
    {
        Png("headwear/headwear_3", "headwear/headwear_b_3", "earring/earring_4");
        Go("MakeUp");
        var makeUp = MakeUpController.Instance.view;
        for (int i = 0; i < Saved.Length; i++)
        {
            // Paints each saved layer in its own Mark colour, so Restored can tell when any layer
            // is mixed up or lost.
            Graphics.Blit(Content.Sprite(Mark(i)).texture, makeUp.girlTrans.Find(Saved[i]).GetComponent<RenderTexturePainter>().renderTexture);
        }
        // The object names carry the item numbers: hw_3 goes with headwear_3 and headwear_b_3, and
        // er_4 goes with earring_4 in both ears.
        makeUp.OnHeadWearClick(new GameObject("hw_3"));
        makeUp.OnEaringClick(new GameObject("er_4"));
        string[] eyes = { "BBL1002/MakeUp/girl1_puplis/puplls_7.png", "BBL1002/MakeUp/DIYshadow4/2.png" };
        Array.ForEach(eyes, e => Content.Png(e, 2, 2));
        makeUp.OnEyeClick(new GameObject("eye_7"));
        makeUp.OnDiyShadow4Click(new GameObject("shadow_2"));
        HostLoop.Frame();
        Messenger.DispatchEvent("MAKEUP_YES");
        Arrive("DressUp");

        void Restored(Transform girl)
        {
            Assert.Equal(Saved.Select((l, i) => Mark(i)), Saved.Select(l => Pixel(girl, l)));
            Assert.Equal(Group(0), Groups(girl));
            // The default outfit from the constructor plus the headwear and earrings chosen in
            // MakeUp; the earring appears once for each ear.
            Assert.Equal(Urls("cloth/cloth_1", "jeans/jeans_1", "shoes/shoes_1", "headwear/headwear_3", "earring/earring_4", "earring/earring_4"),
                new[] { "dress1Obj/top", "dress1Obj/bottom", "shoes", "headWear", "earingLeft", "earingRight" }.Select(s => Worn(girl, s)));
            Assert.Equal(eyes, new[] { "puplis", "eyeShadowDiy4" }.Select(s => Worn(girl, s)));
        }
        Restored(Girl("DressUpView"));
        var role = MainRole.Instance;
        Assert.Equal(Urls("cloth/cloth_1", "jeans/jeans_1", "shoes/shoes_1"), new[] { role.top, role.bottom, role.shoes });
        Assert.Equal("salon2.0_core_dressup", ModuleManager.Instance.LastModuleId);
        Assert.Equal(1, PlayerPrefs.GetInt("MyAds"));
        var ui = DressUpController.Instance.ui;
        HostLoop.Run(1.1f);
        Assert.Equal(247f, ui.firstContent.anchoredPosition.x);

        ui.OnClickFinish();
        // Finish disables the item buttons of both lists at once, before ShowTime has loaded.
        Assert.False(ui.firstContent.GetComponentInChildren<Button>().enabled || ui.secondContent.GetComponentInChildren<Button>().enabled);
        Arrive("ShowTime");
        Restored(Girl("ShowTimeView"));
        Assert.Equal("salon2.0_core_show", ModuleManager.Instance.LastModuleId);
        var show = ShowTimeController.Instance.view;
        Assert.Equal(Group(0), show.showObjList.Select(g => g.activeSelf));
        // Compared by file name without extension, so the path each texture carries makes no
        // difference here.
        Assert.Equal(new[] { "cloth_1", "jeans_1", "shoes_1", "headwear_3", "headwear_b_3", "earring_4", "earring_4" },
            new[] { show.cSr, show.pSr, show.shSr, show.hSr, show.hbSr, show.elSr, show.erSr }.Select(s => Path.GetFileNameWithoutExtension(s.sprite.texture.name)));
        // True for the jacket, necklace, bracelet and bag, none of which was chosen, and false for
        // the chosen headwear and earring.
        Assert.Equal(new[] { true, false, false, true, true, true },
            new[] { show.jSr, show.hSr, show.elSr, show.nSr, show.bSr, show.bagSr }.Select(s => s.transform.parent.Find("font").gameObject.activeSelf));

        // Back from ShowTime leads to DressUp, and Back from there leads to MakeUp, each showing
        // the saved look.
        Content.Click(ShowTimeController.Instance.ui.btn1);
        Arrive("DressUp");
        Restored(Girl("DressUpView"));
        Content.Click(DressUpController.Instance.ui.btn1);
        Arrive("MakeUp");
        Assert.Equal(eyes, new[] { "puplis", "eyeShadowDiy4" }.Select(s => Worn(Girl("MakeUpView"), s)));
    }

    [Fact]
    public void Dress_icons_send_taps_to_the_shop_until_all_dresses_is_bought_then_clothes_switch_the_outfit_group()
    {
        Png("cloth/cloth_2", "dress/dress_5", "dress/dress_b_5", "swimsuit/swimsuit_6", "sportswear/sportswear_7", "coat/coat_8", "coat/coat_h_8", "dress/dress_31", "dress/dress_b_31");
        Go("DressUp");
        var view = DressUpController.Instance.view;
        var ui = DressUpController.Instance.ui;
        var girl = view.girlTrans;
        var role = MainRole.Instance;
        // Each icon is locked behind the Full_DressUp purchase, and its click event calls wear
        // with the icon's own object, whose name carries the item number.
        ToolIconButton Icon(RectTransform bar, string name, Action<GameObject> wear)
        {
            var icon = Content.Ui(name, bar).gameObject.AddComponent<ToolIconButton>();
            icon.id = name;
            icon.lockType = ToolIconButton.LockType.Iap;
            icon.iapShopType = IapPopUp.IapShopType.Full_DressUp;
            icon.onClickEvent.AddListener(() => wear(icon.gameObject));
            return icon;
        }
        var top = Icon(ui.topsIcons, "cloth_2", g => view.OnTopClick(2));
        var dress = Icon(ui.onePiecesIcons, "dress_5", view.OnOnePiecesClick);
        var swim = Icon(ui.swimWearsIcons, "swim_6", view.OnSwimClick);
        var sport = Icon(ui.sportsWearsIcons, "sport_7", view.OnSportClick);
        var coat = Icon(ui.jacketsIcons, "coat_8", view.OnJacketClick);
        var icons = new[] { top, dress, swim, sport, coat };
        HostLoop.Frame();

        Content.Click(dress);
        var shop = Shown<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_DressUp, shop.shopType);
        HostLoop.Run(2f);
        // Tapping the shop's get-all button changes nothing by itself: the girl keeps group 0, no
        // one-piece is saved and every icon keeps its lockImg until the purchase is reported.
        shop.OnClickGetAllDressUp();
        HostLoop.Run(1f);
        Assert.Equal(Group(0), Groups(girl));
        Assert.Empty(role.onePieces);
        Assert.All(icons, i => Assert.NotNull(i.transform.Find("lockImg")));
        // Reporting the purchase of UnlockManager.all_dressup removes every lockImg by the next
        // frame.
        PluginManager.Instance.ReportPurchase(UnlockManager.all_dressup);
        HostLoop.Frame();
        Assert.All(icons, i => Assert.Null(i.transform.Find("lockImg")));

        void Wear(ToolIconButton icon, int group)
        {
            Content.Click(icon);
            HostLoop.Frame();
            Assert.Equal(group, role.dressIndex);
            Assert.Equal(Group(group), Groups(girl));
        }
        // Wearing moves the girl between outfit groups: the dress gives 1, the coat keeps 1, the
        // swimsuit gives 2, sportswear 3 and the top returns to 0.
        Wear(dress, 1);
        Assert.Equal(Urls("dress/dress_5", "dress/dress_b_5"), new[] { Worn(girl, "dress2Obj/onePieces"), Worn(girl, "dress2Obj/oneBPieces") });
        Assert.Equal(Urls("dress/dress_5", "dress/dress_b_5"), new[] { role.onePieces, role.oneBPieces });
        Wear(coat, 1);
        Assert.Equal(Urls("coat/coat_8", "coat/coat_h_8"), new[] { Worn(girl, "jacket"), Worn(girl, "jacket/jw") });
        Wear(swim, 2);
        Assert.Equal(D + "swimsuit/swimsuit_6.png", role.swim);
        Wear(sport, 3);
        Assert.Equal(D + "sportswear/sportswear_7.png", Worn(girl, "dress4Obj/sport"));
        Wear(top, 0);
        Assert.Equal(D + "cloth/cloth_2.png", role.top);
        Wear(dress, 1);
        // Resetting the one-piece returns the girl to group 0 and saves dress_31 as the default
        // one-piece.
        view.OnResetOnePiecesClick();
        HostLoop.Frame();
        Assert.Equal(Group(0), Groups(girl));
        Assert.Equal(D + "dress/dress_31.png", role.onePieces);
    }

    [Fact]
    public void Accessories_are_worn_and_saved_resets_wear_their_defaults_and_Back_shows_them_in_MakeUp()
    {
        Png("headwear/headwear_5", "headwear/headwear_b_5", "earring/earring_6", "shoes/shoes_7", "necklace/necklace_8", "bracelet/bracelet_9", "bag/bag_10",
            "headwear/headwear_17", "headwear/headwear_b_17", "earring/earring_22", "necklace/necklace_17");
        Go("DressUp");
        var view = DressUpController.Instance.view;
        var role = MainRole.Instance;
        var slots = new[] { "headWear", "headBWear", "earingLeft", "earingRight", "shoes", "necklace", "bracelet", "bag" };
        string[] On(Transform girl) => slots.Select(s => Worn(girl, s)).ToArray();
        string[] Kept() => new[] { role.headwear, role.headbwear, role.earring, role.earring, role.shoes, role.necklace, role.bracelet, role.handbag };
        view.OnHeadWearClick(new GameObject("hw_5"));
        view.OnEaringClick(new GameObject("er_6"));
        view.OnShoesClick(7);
        view.OnNeckLacesClick(new GameObject("nl_8"));
        view.OnBraceletsClick(new GameObject("br_9"));
        view.OnHandBagClick(new GameObject("bag_10"));
        HostLoop.Frame();
        // Both ears wear the same earring, so its path appears twice.
        var worn = Urls("headwear/headwear_5", "headwear/headwear_b_5", "earring/earring_6", "earring/earring_6", "shoes/shoes_7", "necklace/necklace_8", "bracelet/bracelet_9", "bag/bag_10");
        Assert.Equal(worn, On(view.girlTrans));
        Assert.Equal(worn, Kept());

        // The resets put on defaults: headwear 17, earring 22, shoes 1 and necklace 17; the
        // bracelet and bag are not reset and keep 9 and 10.
        view.OnResetHeadWearClick();
        view.OnResetEaringClick();
        view.OnResetShoesClick();
        view.OnResetNeckLacesClick();
        HostLoop.Frame();
        worn = Urls("headwear/headwear_17", "headwear/headwear_b_17", "earring/earring_22", "earring/earring_22", "shoes/shoes_1", "necklace/necklace_17", "bracelet/bracelet_9", "bag/bag_10");
        Assert.Equal(worn, On(view.girlTrans));
        Assert.Equal(worn, Kept());

        var ui = DressUpController.Instance.ui;
        Content.Click(ui.btn1);
        // Back disables both page buttons at once.
        Assert.False(ui.btn1.enabled || ui.btn2.enabled);
        Arrive("MakeUp");
        Assert.False(role.isMakeUpChange || role.isDressUpChange);
        Assert.Equal(worn, On(Girl("MakeUpView")));
    }

    [Fact]
    public void DressUp_next_captures_and_asks_then_votes_scores_and_ranks_the_style_and_plays_DressUp_again_or_goes_to_ShowTime()
    {
        Seed();
        Go("DressUp");
        var ui = DressUpController.Instance.ui;
        var shot = MainRole.Instance.roleTex;
        // Marks the saved screenshot so the test can see that pressing Next redraws it.
        shot.SetPixel(0, 0, Color.red);
        Content.Click(ui.btn2);
        Assert.False(ui.btn1.enabled || ui.btn2.enabled);
        Assert.True(ui.uiBar.gameObject.activeSelf);
        Assert.NotEqual(Color.red, shot.GetPixel(0, 0));
        var confirm = Shown<ConfirmPopUpController>();
        Assert.Contains("BEST STYLE", confirm.txtInfo.text);
        HostLoop.Run(0.8f);
        // Saying no hands control back: 0.7 s later both buttons work again.
        confirm.OnClickNO();
        HostLoop.Run(0.7f);
        Assert.True(ui.btn1.enabled && ui.btn2.enabled);

        Content.Click(ui.btn2);
        Shown<ConfirmPopUpController>().OnClickYES();
        var vote = Shown<VoteByDressUp>();
        Assert.Equal("salon2.0_noncore_vote", ModuleManager.Instance.LastModuleId);
        Like(vote.transform, vote.likeBtn1, vote.likeBtn2, vote.lightObjList, vote.OnLikeClick);
        AgainThenOn(ScoreThenRank<VoteMiddleByDressUp>(false), "DressUp", "ShowTime");
    }
}
