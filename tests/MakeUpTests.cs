/*
 * Tests the MakeUp scene. BuildScene runs whenever MakeUp loads: it adds a camera, a canvas, the
 * paths the scene looks up, the MakeUpUi and MakeUpView, then the MakeUpController that joins
 * them. Enter loads the scene through Loading and waits for its entry animations. Paint writes a
 * cosmetic file, picks it, waits for the brush to slide in and drags it onto a layer with UGUIDrag
 * events. Results are read from the centre pixel of each painter layer. Logged errors other than
 * three filtered kinds fail the test after the base class checks for exceptions.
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

public class MakeUpTests : GameTest
{
    /// <summary>
    /// The centre colour of a layer with nothing painted on it; resets are expected to bring this
    /// colour back.
    /// </summary>
    static readonly Color Skin = new Color(0.9f, 0.7f, 0.6f);
    /// <summary>
    /// Two hair styles, each a solid-colour texture used for both head and back; style 0 is the one
    /// shown at entry.
    /// </summary>
    static readonly Color[] HairColors = { Color.red, Color.green };
    readonly List<string> errors = new List<string>();
    MakeUpUi ui;
    MakeUpView view;

    public MakeUpTests()
    {
        foreach (string p in new[] { "p1", "p2", "p3", "p4" })
        {
            // The four character prefabs are made before MakeUp loads, because the page clones the
            // chosen one (for example p2(Clone)) under CaracterObj.
            Content.Character(p);
        }
        // Only MakeUp loads are built; the Map reached by Back loads empty.
        SceneManager.sceneLoaded += (s, m) => { if (s.name == "MakeUp") BuildScene(); };
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stack, LogType type)
    {
        // Only errors are collected, since exceptions are checked by the base class; messages
        // starting with "=" or containing either filtered word are ignored.
        if (type == LogType.Error && !condition.StartsWith("=") && !condition.Contains("xMove") && !condition.Contains("what"))
        {
            errors.Add(condition);
        }
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
        // base.Dispose runs first, so a logged exception fails the test before the errors are
        // checked.
        Assert.Empty(errors);
    }

    // The MakeUp scene's content: the page object with its UI and view as the inspector fills them, and the paths they find.
    void BuildScene()
    {
        var cam = Content.MainCamera();
        var canvas = Content.Canvas();
        // The canvas renders through the scene camera, so UI and world positions share that camera
        // when Drag converts them to screen points.
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = cam;
        // These objects are created by path so the scene finds them where it looks for them.
        Content.Path("/MakeUpView/CaracterObj");
        Content.Path("/MakeUpView/BgObj/BgSpr").gameObject.AddComponent<SpriteRenderer>();
        Content.Path("FDOBj/bgImg/CaracterClone", canvas);
        var root = Content.Ui("MakeUp", canvas);
        ui = Content.Build<MakeUpUi>(Content.Ui("ui", root));
        view = Content.Build<MakeUpView>(Content.Ui("view", root));
        // The target and girl objects made by Build are removed at once, so Girl can only be the
        // character clone the page creates.
        Object.DestroyImmediate(ui.targetTrans.gameObject);
        Object.DestroyImmediate(view.girlTrans.gameObject);
        // Every public field ending in "Icons" must hold a Component, or the cast throws; each
        // gets a ToggleGroup.
        foreach (var f in typeof(MakeUpUi).GetFields().Where(f => f.Name.EndsWith("Icons")))
        {
            ((Component)f.GetValue(ui)).gameObject.AddComponent<ToggleGroup>();
        }
        // The six brushes get UGUIDrag so Drag can send them events, and they start hidden until a
        // cosmetic is picked.
        foreach (var tool in new[] { ui.browTool, ui.blusherTool, ui.eyelineTool, ui.eyeshadowTool, ui.eyelashTool, ui.lipstickTool })
        {
            tool.gameObject.AddComponent<UGUIDrag>();
            tool.gameObject.SetActive(false);
        }
        // These three icon groups get object names that differ from their field names.
        ui.eyeShadowDiyPart1Icons.name = "EyeShadowDiy1Icons";
        ui.lipstickDiyPart1Icons.name = "LipstickDiy1Icons";
        ui.lipstickFinishIcons.name = "LipstickDiy3Icons";
        Content.Ui("DBtn", ui._dbtn.transform).gameObject.AddComponent<Image>();
        // Nine selection markers, covering indexes 0 to 8 that the tests pass to the category
        // handlers.
        ui.selectObjList = Objs(ui.transform, "sel", 9);
        ui.diyShadowObjList = Objs(ui.transform, "diyShadow", 1);
        ui.diyLipstickList = Objs(ui.transform, "diyLipstick", 1);
        // The DIY editors show entries of these lists: entry 2 of fou4 after the lipstick finish,
        // entry 0 of fou5 in the shadow editor.
        ui.fou4ObjList = Objs(ui.transform, "fou4", 3);
        ui.fou5ObjList = Objs(ui.transform, "fou5", 4);
        // Each list gets its own textures, even for the same colour.
        view.hairHeadTexList = HairColors.Select(c => (Texture)Content.Sprite(c).texture).ToList();
        view.hairBackTexList = HairColors.Select(c => (Texture)Content.Sprite(c).texture).ToList();
        view.UIList = Objs(root, "uiItem", 1);
        var page = root.gameObject.AddComponent<MakeUpController>();
        page.ui = ui;
        page.view = view;
    }

    static List<GameObject> Objs(Transform parent, string name, int n)
    {
        return Enumerable.Range(0, n).Select(i => Content.Ui(name + i, parent).gameObject).ToList();
    }

    void Enter()
    {
        Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = "MakeUp";
        // Waits for BuildScene to set ui and for the loading screen to end, then 1.6 s for the
        // entry animations.
        Assert.True(HostLoop.RunUntil(() => ui != null && Loading.current == null, 10f));
        HostLoop.Run(1.6f);
    }

    Transform Girl => view.girlTrans;

    static RenderTexturePainter Painter(Transform girl, string layer)
    {
        return girl.Find(layer).GetComponent<RenderTexturePainter>();
    }

    static Color Centre(Texture tex)
    {
        // The texture is copied to a readable one first; for a 16x16 layer the pixel read is (8,
        // 8).
        var t = RenderTexturePainter.Readable(tex);
        return t.GetPixel(t.width / 2, t.height / 2);
    }

    // The player drags the brush from where it rests onto the layer, through the UGUIDrag events.
    static void Drag(MakeupTool tool, Transform onto)
    {
        var cam = Camera.main;
        // The brush's and the layer's world positions become screen points through the main
        // camera. One event object carries begin, drag (with the full delta) and end.
        Vector2 from = cam.WorldToScreenPoint(tool.transform.position), to = cam.WorldToScreenPoint(onto.position);
        var e = new PointerEventData(EventSystem.current) { position = from, pressPosition = from, dragging = true };
        ExecuteEvents.Execute(tool.gameObject, e, ExecuteEvents.beginDragHandler);
        e.position = to;
        e.delta = to - from;
        ExecuteEvents.Execute(tool.gameObject, e, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(tool.gameObject, e, ExecuteEvents.endDragHandler);
    }

    // Picks a cosmetic (its file written first, 16x16 against the 2x2 of a failed load), waits for the tool to slide in, paints the layer.
    void Paint(Action<string> pick, MakeupTool tool, string file, Transform layer)
    {
        Png("BBL1002/MakeUp/" + file);
        // The code passed to the pick handler is the part after the last underscore, without
        // ".png": "brows/brows_2.png" gives "2".
        pick(file.Split('_').Last().Replace(".png", ""));
        HostLoop.Run(0.8f);
        // A width of 16 shows the brush took the written file and not a failed 2x2 load.
        Assert.Equal(16, tool.sourceTex.width);
        Drag(tool, layer);
    }

    [Fact]
    public void Entry_builds_the_chosen_character_restores_makeup_and_clothes_and_aims_the_brushes()
    {
        var role = MainRole.Instance;
        // Dress index 1 shows dress2Obj alone; the one-piece file is 8 wide and the top file 5
        // wide, so the widths show which file each renderer got.
        role.roleAssetPath = "p2";
        role.dressIndex = 1;
        role.browTex = Content.Sprite(Color.blue).texture;
        role.onePieces = "BBL1002/DressUp/dress/dress_4.png";
        Png(role.onePieces, 8, 6);
        Png("BBL1002/DressUp/cloth/cloth_1.png", 5, 5);
        Enter();

        Assert.Same(GameObject.Find("/MakeUpView/CaracterObj/p2(Clone)").transform, Girl);
        Assert.Equal(new[] { false, true, false, false }, new[] { 1, 2, 3, 4 }.Select(i => Girl.Find("dress" + i + "Obj").gameObject.activeSelf));
        Assert.Equal(8, Girl.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>().sprite.texture.width);
        Assert.Equal(5, Girl.Find("dress1Obj/top").GetComponent<SpriteRenderer>().sprite.texture.width);
        var brows = Painter(Girl, "brows");
        // The saved blue brow texture is painted into the layer, and MainRole then holds the
        // layer's render texture itself.
        Assert.Equal(Color.blue, Centre(brows.renderTexture));
        Assert.Same(brows.renderTexture, role.browTex);
        Assert.Same(brows, ui.browTool.painterCanvas);
        Assert.Same(Painter(Girl, "eyeLash"), ui.eyelashTool.painterCanvas);
        Assert.Same(Painter(Girl, "eyeLine"), ui.eyelineTool.painterCanvas);
        // At entry the eyeshadow brush's two canvases are the hair head and hair back layers.
        Assert.Same(Painter(Girl, "hairHead"), ui.eyeshadowTool.painterCanvas);
        Assert.Same(Painter(Girl, "hairBack"), ui.eyeshadowTool.painterCanvas2);
        Assert.Equal("salon2.0_core_makeup", ModuleManager.Instance.LastModuleId);
        Assert.Equal(1, PlayerPrefs.GetInt("MyAds"));
        Assert.Equal(HairColors[0], Centre(Painter(Girl, "hairHead").renderTexture));
        Assert.True(ui.hairColorIcons.gameObject.activeSelf);
    }

    [Fact]
    public void Menus_select_a_category_swap_the_second_bar_snap_the_first_and_raise_or_lower_it()
    {
        Enter();
        // A toggle left on in the brow icons is switched off when the brow category opens.
        var toggle = Content.Ui("t", ui.browIcons).gameObject.AddComponent<Toggle>();
        toggle.isOn = true;
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        HostLoop.Run(1f);
        Assert.False(toggle.isOn);
        Assert.Equal(new[] { false, true, false }, ui.selectObjList.Take(3).Select(o => o.activeSelf));
        Assert.Same(ui.secondContent, ui.browIcons.parent);
        Assert.Equal(291f, ui.secSelectTrans.anchoredPosition.x, 1);

        // Switching to lipstick puts its icons into the second bar and sends the brow icons back
        // under the ui root, hidden.
        ui.OnLipstickToolSelect(ui.selectObjList[2]);
        HostLoop.Run(1f);
        Assert.Same(ui.lipstickIcons, ui.secondContent.GetChild(0));
        Assert.False(ui.browIcons.gameObject.activeSelf);
        Assert.Same(ui.transform, ui.browIcons.parent);
        Assert.Same(Painter(Girl, "lipstick"), ui.lipstickTool.painterCanvas);

        // The first bar is left at x 150; one click and release snaps it to 195 within 0.3 s.
        ui.firstContent.anchoredPosition = new Vector2(150f, 50f);
        Input.SetMouseButton(0, true);
        HostLoop.Frame();
        Input.SetMouseButton(0, false);
        HostLoop.Run(0.3f);
        Assert.Equal(195f, ui.firstContent.anchoredPosition.x, 1);

        // Each call toggles the first bar: the first lowers it to -463 and shows the up sprite,
        // the second raises it to -363, 100 units apart.
        ui.UpOrDownFirBar(ui._dbtn);
        HostLoop.Run(0.6f);
        Assert.Equal(-463f, ui.firSelectTrans.anchoredPosition.y, 1);
        Assert.Same(ui.up, ui._dbtn.transform.Find("DBtn").GetComponent<Image>().sprite);
        ui.UpOrDownFirBar(ui._dbtn);
        HostLoop.Run(0.6f);
        Assert.Equal(-363f, ui.firSelectTrans.anchoredPosition.y, 1);
    }

    [Fact]
    public void A_brush_picked_while_the_last_one_slides_out_stays_and_the_last_one_goes()
    {
        Enter();
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        Paint(ui.OnBrowSelect, ui.browTool, "brows/brows_2.png", Girl.Find("brows"));
        // Lipstick is chosen 0.2 s after the brow category closed. The brow brush finishes sliding
        // out and hides while the new lipstick brush stays; choosing brows again hides the
        // lipstick brush.
        ui.OnLipstickToolSelect(ui.selectObjList[2]);
        HostLoop.Run(0.2f);
        Paint(ui.OnLipstickSelect, ui.lipstickTool, "lipstick/mouth_3.png", Girl.Find("lipstick"));
        HostLoop.Run(0.5f);
        Assert.False(ui.browTool.gameObject.activeSelf);
        Assert.True(ui.lipstickTool.gameObject.activeSelf);
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        HostLoop.Run(0.6f);
        Assert.False(ui.lipstickTool.gameObject.activeSelf);
    }

    [Fact]
    public void Each_cosmetic_is_painted_by_its_brush_onto_its_own_layer_which_MainRole_holds()
    {
        Enter();
        // One entry per category: its select handler, its pick handler, its brush, its layer, its
        // file, and the MainRole texture expected to hold that layer.
        var steps = new (Action<GameObject> category, Action<string> pick, MakeupTool tool, string layer, string file, Func<Texture> saved)[]
        {
            (ui.OnBrowToolSelect, ui.OnBrowSelect, ui.browTool, "brows", "brows/brows_3.png", () => MainRole.Instance.browTex),
            (ui.OnEyeLinerToolSelect, ui.OnEyeLinerSelect, ui.eyelineTool, "eyeLine", "girl1_eyeline/eyeline_2.png", () => MainRole.Instance.eyeLineTex),
            (ui.OnEyeLashToolSelect, ui.OnEyeLashSelect, ui.eyelashTool, "eyeLash", "girl1_eyelash/eyelash_4.png", () => MainRole.Instance.eyeLashTex),
            (ui.OnFacePaintToolSelect, ui.OnFacePaintSelect, ui.blusherTool, "facePaint", "facepaint/facepaint_5.png", () => MainRole.Instance.facePaintTex),
            (ui.OnBlusherToolSelect, ui.OnBlusherSelect, ui.blusherTool, "blusher", "blusher/blusher_6.png", () => MainRole.Instance.blusherTex),
            (ui.OnShadowToolSelect, ui.OnShadowSelect, ui.eyeshadowTool, "eyeShadow", "eyeshadow/eyeshadow_7.png", () => MainRole.Instance.eyeShadowTex),
            (ui.OnLipstickToolSelect, ui.OnLipstickSelect, ui.lipstickTool, "lipstick", "lipstick/mouth_8.png", () => MainRole.Instance.lipstickTex),
        };
        for (int i = 0; i < steps.Length; i++)
        {
            var s = steps[i];
            // Step i uses selection marker i + 1.
            s.category(ui.selectObjList[i + 1]);
            HostLoop.Run(0.6f);
            Paint(s.pick, s.tool, s.file, Girl.Find(s.layer));
            Assert.Same(Painter(Girl, s.layer).renderTexture, s.saved());
            for (int j = 0; j < steps.Length; j++)
            {
                // After step i, layers 0 to i read clear (painted) and later layers still read
                // Skin, so each paint lands only on its own layer. Face paint and blusher share
                // one brush.
                Assert.Equal(j <= i ? Color.clear : Skin, Centre(Painter(Girl, steps[j].layer).renderTexture));
            }
        }
    }

    [Fact]
    public void Hair_style_switches_both_halves_and_a_colour_loads_from_the_style_folder()
    {
        Enter();
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        ui.OnHairToolSelect(ui.selectObjList[0]);
        // Choosing style 1 sets hairIndex and repaints both halves with colour 1; the colour icons
        // hide, then come back 0.6 s later.
        view.OnHairClick(1);
        Assert.Equal(1, MainRole.Instance.hairIndex);
        Assert.Equal(HairColors[1], Centre(Painter(Girl, "hairHead").renderTexture));
        Assert.Equal(HairColors[1], Centre(Painter(Girl, "hairBack").renderTexture));
        Assert.False(ui.hairColorIcons.gameObject.activeSelf);
        HostLoop.Run(0.6f);
        Assert.True(ui.hairColorIcons.gameObject.activeSelf);

        // Colour files are read from a folder named after the style index: style 1, colour 3 gives
        // BBL1002/MakeUp/1/hair_h_3.png and hair_b_3.png.
        Png("BBL1002/MakeUp/1/hair_h_3.png");
        Png("BBL1002/MakeUp/1/hair_b_3.png");
        ui.OnHairSelect("3");
        HostLoop.Run(0.1f);
        Assert.Equal("BBL1002/MakeUp/1/hair_h_3.png", Painter(Girl, "hairHead").sourceTexture.name);
        Assert.Equal("BBL1002/MakeUp/1/hair_b_3.png", Painter(Girl, "hairBack").sourceTexture.name);
        Assert.Equal(Color.clear, Centre(Painter(Girl, "hairHead").renderTexture));
        Assert.Same(Painter(Girl, "hairHead").renderTexture, MainRole.Instance.hairhTex);
    }

    [Fact]
    public void Lenses_load_from_the_role_folder_and_reset_to_lens_13()
    {
        Enter();
        const string url = "BBL1002/MakeUp/girl1_puplis/puplls_";
        Png(url + "7.png", 9, 9);
        Png(url + "13.png", 7, 7);
        // The lens number is taken from the clicked object's name after the underscore ("x_7"
        // gives 7). Reset uses lens 13, whose 7-pixel width identifies it.
        view.OnEyeClick(new GameObject("x_7"));
        HostLoop.Frame();
        Assert.Equal(url + "7.png", Girl.Find("puplis").GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal(url + "7.png", MainRole.Instance.contact);
        view.OnResetEyeClick();
        HostLoop.Frame();
        Assert.Equal(7, Girl.Find("puplis").GetComponent<SpriteRenderer>().sprite.texture.width);
        Assert.Equal(url + "13.png", MainRole.Instance.contact);
    }

    [Fact]
    public void Reset_takes_the_paint_off_a_layer_and_the_hair_back_to_style_0()
    {
        Enter();
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        Paint(ui.OnBrowSelect, ui.browTool, "brows/brows_2.png", Girl.Find("brows"));
        Assert.Equal(Color.clear, Centre(Painter(Girl, "brows").renderTexture));
        // Resetting brows brings Skin back at once and hides the brow brush within 0.6 s.
        view.OnResetBrowClick();
        Assert.Equal(Skin, Centre(Painter(Girl, "brows").renderTexture));
        HostLoop.Run(0.6f);
        Assert.False(ui.browTool.gameObject.activeSelf);

        view.OnHairClick(1);
        // Resetting hair returns to style 0, with colour 0 on the back half.
        view.OnResetHairClick();
        Assert.Equal(0, MainRole.Instance.hairIndex);
        Assert.Equal(HairColors[0], Centre(Painter(Girl, "hairBack").renderTexture));
    }

    [Fact]
    public void Diy_editor_paints_on_a_close_up_clone_that_reaches_the_character_and_closes_back()
    {
        Enter();
        var clones = GameObject.Find("/Canvas/FDOBj/bgImg/CaracterClone").transform;
        var bg = GameObject.Find("/MakeUpView/BgObj/BgSpr").GetComponent<SpriteRenderer>();
        // Blue is painted straight into the brows layer so the close-up clone can be shown to copy
        // it.
        Graphics.Blit(Content.Sprite(Color.blue).texture, Painter(Girl, "brows").renderTexture);
        // Marker 7 opens the DIY shadow editor. It adds one clone under CaracterClone, shows the
        // mask, hides the girl, lifts the background to order 30, and points the eyeshadow brush
        // at the clone's DIY layer.
        ui.OnDIYShadowToolSelect(ui.selectObjList[7]);
        HostLoop.Run(0.6f);
        Assert.Equal(1, clones.childCount);
        var clone = clones.GetChild(0);
        Assert.Equal(Color.blue, Centre(Painter(clone, "brows").renderTexture));
        Assert.True(ui.FDMask.activeSelf);
        Assert.False(Girl.gameObject.activeSelf);
        Assert.Equal(30, bg.sortingOrder);
        Assert.Same(Painter(clone, "eyeShadowDiy1"), ui.eyeshadowTool.painterCanvas);
        Assert.True(ui.fou5ObjList[0].activeSelf);

        Paint(ui.OnDiyShadowSelect, ui.eyeshadowTool, "0diyshadow/shadow_2.png", clone.Find("eyeShadowDiy1"));
        // Closing the editor removes the clone, shows the girl, sets the background back to order
        // -1 and plays the particles. The DIY paint reaches MainRole, and the brows stay blue.
        ui.CloseSpecialChangeMeum();
        HostLoop.Run(0.3f);
        Assert.Equal(0, clones.childCount);
        Assert.True(Girl.gameObject.activeSelf);
        Assert.False(ui.FDMask.activeSelf);
        Assert.Equal(-1, bg.sortingOrder);
        Assert.True(ui.ps.isPlaying);
        Assert.Equal(Color.clear, Centre(MainRole.Instance.eyeShadowDiy1Tex));
        Assert.Equal(Color.blue, Centre(MainRole.Instance.browTex));

        ui.OnDIYLipstickToolSelect(ui.selectObjList[8]);
        HostLoop.Run(0.6f);
        // Choosing the lipstick finish sets diylipstickIndex to 2 and points the lipstick brush at
        // the clone's third DIY layer. Reopening the shadow editor from there leaves one clone,
        // not two.
        ui.SelectSpecialChangeMeum(ui.lipstickFinishIcons.gameObject);
        Assert.Equal(2, MainRole.Instance.diylipstickIndex);
        Assert.Same(Painter(clones.GetChild(0), "lipstickDiy3"), ui.lipstickTool.painterCanvas);
        Assert.True(ui.fou4ObjList[2].activeSelf);
        ui.OnDIYShadowToolSelect(ui.selectObjList[7]);
        HostLoop.Run(0.6f);
        Assert.Equal(1, clones.childCount);
    }

    [Fact]
    public void Back_goes_to_the_map_with_the_interstitial_flag_set()
    {
        Enter();
        ui.OnClickMakeUpBack();
        // btn1 is disabled at once. The Map is then reached with candyAd at 1, the flag
        // HomeMapTests reads on entering HomePage.
        Assert.False(ui.btn1.enabled);
        Assert.True(HostLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 5f));
        Assert.Equal(1, PlayerPrefs.GetInt("candyAd"));
    }

    [Fact]
    public void Confirming_the_look_captures_it_asks_flashes_white_and_opens_the_vote()
    {
        // At a 120x200 screen, both role textures are filled with red, so a capture that writes
        // them is seen as the red disappearing at (0, 0).
        Screen.SetResolution(120, 200, false);
        Content.Build<ConfirmPopUpController>(Content.Prefab("ConfirmPopUp"));
        var ssmu = Content.Build<VoteByMakeUp>(Content.Prefab("SSMu"));
        ssmu.lightObjList = Objs(ssmu.transform, "star", 2);
        Enter();
        var red = Enumerable.Repeat(Color.red, Screen.width * Screen.height).ToArray();
        MainRole.Instance.roleTex.SetPixels(red);
        MainRole.Instance.roleTxTex.SetPixels(red);

        // Next captures the look at once and shows the first UI item; the prompt opens after 0.6
        // s. Declining hides the mask and enables both buttons again.
        ui.OnClickMakeUpNext();
        Assert.NotEqual(Color.red, MainRole.Instance.roleTex.GetPixel(0, 0));
        Assert.NotEqual(Color.red, MainRole.Instance.roleTxTex.GetPixel(0, 0));
        Assert.True(view.UIList[0].activeSelf);
        HostLoop.Run(0.6f);
        var ask = ConfirmPopUpController.instance;
        Assert.Contains("BEST MAKEUP", ask.txtInfo.text);
        ui.FDMask.SetActive(true);
        ask.OnClickNO();
        HostLoop.Run(0.7f);
        Assert.False(ui.FDMask.activeSelf);
        Assert.True(ui.btn1.enabled && ui.btn2.enabled);

        // Confirming disables clicks and shows the white flash. The vote panel appears within 1 s,
        // and 1.1 s later clicks come back and the flash is hidden.
        ui.OnClickMakeUpNext();
        HostLoop.Run(0.6f);
        ConfirmPopUpController.instance.OnClickYES();
        HostLoop.Run(0.7f);
        Assert.False(GameManager.Instance.canClick);
        Assert.True(view.whiteBg.gameObject.activeSelf);
        HostLoop.Run(1f);
        Assert.NotNull(Object.FindObjectOfType<VoteByMakeUp>());
        HostLoop.Run(1.1f);
        Assert.True(GameManager.Instance.canClick);
        Assert.False(view.whiteBg.gameObject.activeSelf);
    }

    [Fact]
    public void Buying_all_makeup_unlocks_every_makeup_icon_at_once()
    {
        Enter();
        // Each Icons group gets one Iap-locked icon, with the field name as its id; the lock
        // images appear one frame later.
        var icons = typeof(MakeUpUi).GetFields().Where(f => f.Name.EndsWith("Icons")).Select(f =>
        {
            var icon = Content.Ui("icon", (Transform)f.GetValue(ui)).gameObject.AddComponent<ToolIconButton>();
            icon.id = f.Name;
            icon.lockType = ToolIconButton.LockType.Iap;
            return icon;
        }).ToList();
        HostLoop.Frame();
        Assert.All(icons, i => Assert.NotNull(i.transform.Find("lockImg")));

        // Saving the purchase and sending the unlock event removes every lock image within one
        // frame.
        UnlockManager.instance.SaveUnlockAllMakeUp();
        Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_MAKEUP);
        HostLoop.Frame();
        Assert.All(icons, i => Assert.Null(i.transform.Find("lockImg")));
    }

    [Fact]
    public void What_MakeUp_saves_in_MainRole_is_each_layer_live_comes_back_on_reentry_and_is_what_reset_restores()
    {
        Enter();
        ui.OnBrowToolSelect(ui.selectObjList[1]);
        Paint(ui.OnBrowSelect, ui.browTool, "brows/brows_2.png", Girl.Find("brows"));
        var role = MainRole.Instance;
        // For each of the fifteen layers, MainRole holds the layer's live render texture, not a
        // copy.
        var saved = new Dictionary<string, Texture>
        {
            { "brows", role.browTex }, { "blusher", role.blusherTex }, { "eyeLash", role.eyeLashTex }, { "eyeLine", role.eyeLineTex },
            { "facePaint", role.facePaintTex }, { "lipstick", role.lipstickTex }, { "lipstickDiy1", role.lipstickDiy1Tex },
            { "lipstickDiy2", role.lipstickDiy2Tex }, { "lipstickDiy3", role.lipstickDiy3Tex }, { "hairHead", role.hairhTex },
            { "hairBack", role.hairbTex }, { "eyeShadow", role.eyeShadowTex }, { "eyeShadowDiy1", role.eyeShadowDiy1Tex },
            { "eyeShadowDiy2", role.eyeShadowDiy2Tex }, { "eyeShadowDiy3", role.eyeShadowDiy3Tex },
        };
        Assert.All(saved, p => Assert.Same(Painter(Girl, p.Key).renderTexture, p.Value));

        // The event reloads MakeUp. ui is cleared so the wait below only passes once BuildScene
        // has run again.
        Messenger.DispatchEvent("MAKEUP_NO");
        ui = null;
        Assert.True(HostLoop.RunUntil(() => ui != null && Loading.current == null, 10f));
        // After reloading, the painted brows are still there in the same texture MainRole holds,
        // and the unpainted blusher still reads Skin.
        Assert.Equal(Color.clear, Centre(Painter(Girl, "brows").renderTexture));
        Assert.Same(Painter(Girl, "brows").renderTexture, role.browTex);
        Assert.Equal(Skin, Centre(role.blusherTex));
        ui.OnShadowToolSelect(ui.selectObjList[6]);
        Paint(ui.OnShadowSelect, ui.eyeshadowTool, "eyeshadow/eyeshadow_2.png", Girl.Find("eyeShadow"));
        // Resetting the eyeshadow after painting it shows Skin again in MainRole's texture.
        view.OnResetShadowClick();
        Assert.Equal(Skin, Centre(role.eyeShadowTex));
    }
}
