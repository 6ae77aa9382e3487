/*
 * Exercises the game's cleaning, painting, foam, bubble, drag, trigger and view tools by driving
 * them through simulated mouse input and UI pointer events inside a test host loop. Helpers build
 * scene objects (painters, draggable sprite tools, UI tools on a camera-space canvas), turn world
 * coordinates into screen points through the main camera, and step frames after each input change.
 * Messenger broadcasts are counted in a per-test dictionary, and the last pointer position is kept
 * between UI event calls so each drag delta is measured from the previous call. Assertions then
 * read back pixels, positions, callback counts and component states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ToolTests : GameTest
{
    /// <summary>
    /// Main camera used by every world-to-screen conversion, so mouse and pointer positions land
    /// where the world coordinates say.
    /// </summary>
    readonly Camera cam;
    /// <summary>
    /// Number of times each Messenger message name has been broadcast since Listen registered it,
    /// keyed by name.
    /// </summary>
    readonly Dictionary<string, int> sent = new Dictionary<string, int>();
    /// <summary>
    /// Screen position of the previous Pointer call; it starts at zero, so the first UI event in a
    /// test gets a delta measured from the screen origin.
    /// </summary>
    Vector2 last;

    public ToolTests()
    {
        cam = Content.MainCamera();
    }

    /// <summary>
    /// Registers one listener per name that bumps that name's count; a name listed twice would be
    /// counted twice per broadcast.
    /// </summary>
    void Listen(params string[] names) => Array.ForEach(names, n => Messenger.AddListener(n, () => sent[n] = Sent(n) + 1));

    /// <summary>
    /// Returns 0 for names never heard, so assertions can compare counts without checking for the
    /// key first.
    /// </summary>
    int Sent(string n) => sent.TryGetValue(n, out var c) ? c : 0;

    Vector3 Scr(float x, float y) => cam.WorldToScreenPoint(new Vector3(x, y, 0));

    /// <summary>
    /// Moves the simulated mouse and advances one frame, so tools see the new position before the
    /// next assertion.
    /// </summary>
    void Mouse(float x, float y)
    {
        Input.SetMousePosition(Scr(x, y));
        HostLoop.Frame();
    }

    /// <summary>
    /// The button goes down before the move so that the frame advanced by Mouse already sees it
    /// held at the press point.
    /// </summary>
    void Press(float x, float y)
    {
        Input.SetMouseButton(0, true);
        Mouse(x, y);
    }

    static void Release()
    {
        Input.SetMouseButton(0, false);
        HostLoop.Frame();
    }

    /// <summary>
    /// Steps the mouse along a horizontal row; the 0.001 slack keeps x1 reachable despite float
    /// drift, so the defaults give 16 positions from -0.3 to 0.3 in 0.04 steps.
    /// </summary>
    void Sweep(float y, float x0 = -0.3f, float x1 = 0.3f, float step = 0.04f)
    {
        for (float x = x0; x <= x1 + 0.001f; x += step)
        {
            Mouse(x, y);
        }
    }

    /// <summary>
    /// Creates a bare named object at a world position on the z=0 plane used by every test.
    /// </summary>
    static Transform At(float x, float y, string name = "point")
    {
        var t = new GameObject(name).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    static T Add<T>(float x, float y, string name = "point") where T : Component => At(x, y, name).gameObject.AddComponent<T>();

    /// <summary>
    /// Builds a paintable sprite of the given colour and square size, with a completion checker on
    /// the same object.
    /// </summary>
    static RenderTexturePainter Painter(float x, float y, Color c, int size = 32)
    {
        var go = At(x, y, "painter").gameObject;
        go.AddComponent<SpriteRenderer>().sprite = Content.Sprite(c, size);
        var p = go.AddComponent<RenderTexturePainter>();
        go.AddComponent<PaintCompleteChecker>();
        return p;
    }

    /// <summary>
    /// Reads one pixel from a readable copy of the painter's render texture; (0,0) is a corner and
    /// size-1 the opposite edge.
    /// </summary>
    static Color Px(RenderTexturePainter p, int x, int y) => RenderTexturePainter.Readable(p.renderTexture).GetPixel(x, y);

    /// <summary>
    /// Builds a draggable sprite tool: a small white sprite, a 0.2 by 0.2 collider to be hit by the
    /// mouse, and SpriteDrag, all already present when T itself is added.
    /// </summary>
    static T Tool<T>(float x, float y) where T : Component
    {
        var go = At(x, y, typeof(T).Name).gameObject;
        go.AddComponent<SpriteRenderer>().sprite = Content.Sprite(Color.white, 8);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        go.AddComponent<SpriteDrag>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Camera-space rendering against the test camera lets UI objects be placed with the same world
    /// coordinates that Scr converts.
    /// </summary>
    Transform Ui()
    {
        var root = Content.Canvas();
        var canvas = root.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        return root;
    }

    /// <summary>
    /// Places a UI tool at a world position on the canvas and gives it UGUIDrag before adding T.
    /// </summary>
    static T UTool<T>(Transform ui, float x, float y) where T : Component
    {
        var t = Content.Ui(typeof(T).Name, ui);
        t.position = new Vector3(x, y, 0);
        t.gameObject.AddComponent<UGUIDrag>();
        return t.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Sends one pointer event straight to the component's object, with dragging set and a delta
    /// from the previous call, then remembers this position.
    /// </summary>
    void Pointer<T>(Component c, float x, float y, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
    {
        Vector2 p = Scr(x, y);
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current) { position = p, delta = p - last, dragging = true }, f);
        last = p;
    }

    /// <summary>
    /// Takes flat x,y pairs: the first pair begins the drag, every later pair is a drag step and
    /// the end event repeats the last pair. For (2,-1, 0,0, 0.5,0) that is begin at (2,-1), drags
    /// at (0,0) and (0.5,0), end at (0.5,0).
    /// </summary>
    void UDrag(Component c, params float[] xy)
    {
        Pointer(c, xy[0], xy[1], ExecuteEvents.beginDragHandler);
        for (int i = 2; i < xy.Length; i += 2)
        {
            Pointer(c, xy[i], xy[i + 1], ExecuteEvents.dragHandler);
        }
        Pointer(c, xy[xy.Length - 2], xy[xy.Length - 1], ExecuteEvents.endDragHandler);
    }

    /// <summary>
    /// Builds check data whose points all lie on y=0 at the given x values, with a square grid cell
    /// of gridSize.
    /// </summary>
    static ScribbleCheckData Grid(float gridSize, params float[] xs)
    {
        var data = ScriptableObject.CreateInstance<ScribbleCheckData>();
        data.checkPoints = xs.Select(x => new Vector2(x, 0)).ToList();
        data.gridSize = new Vector2(gridSize, gridSize);
        return data;
    }

    /// <summary>
    /// Passes when the transform is within 0.001 of (x,y), ignoring z, and reports the actual
    /// position on failure.
    /// </summary>
    static void Near(float x, float y, Transform t) => Assert.True(Vector2.Distance(new Vector2(x, y), t.position) < 0.001f, t.position.ToString());

    [Fact]
    public void Wipe_reveals_the_dirt_and_completes_at_CompleteProgress_not_before()
    {
        // The 64-pixel painter lets rows 32 and 63 be checked separately after partial wiping.
        var dirt = Painter(0, 0, Color.red, 64);
        var swab = Tool<WipeTool>(1, 0);
        swab.painters = new[] { dirt };
        swab.CompleteProgress = 80;
        swab.DragParticle = swab.gameObject.AddComponent<ParticleSystem>();
        var progress = new List<float>();
        int done = 0;
        swab.onProgress = progress.Add;
        swab.onComplete = () => done++;
        // Progress UI messages are counted to check one begin and one end per drag, with one set
        // message per progress report.
        Listen("EVENT_UIEVENT_BEGIN_PROGRESS", "EVENT_UIEVENT_SET_PROGRESS", "EVENT_UIEVENT_END_PROGRESS");
        HostLoop.Frame();

        Press(1, 0);
        Sweep(0);
        Sweep(-0.24f);
        Release();
        // Two rows reach 0.75, below the 80 set as CompleteProgress, so no completion is expected
        // yet.
        Assert.Equal(0.75f, progress.Last());
        Assert.Equal(0, done);
        Assert.Equal(new[] { 1, progress.Count, 1 }, new[] { Sent("EVENT_UIEVENT_BEGIN_PROGRESS"), Sent("EVENT_UIEVENT_SET_PROGRESS"), Sent("EVENT_UIEVENT_END_PROGRESS") });
        // After release the tool is expected to return to its start within 0.4 seconds.
        HostLoop.Run(0.4f);
        Near(1, 0, swab.transform);

        Press(1, 0);
        // Two more rows take progress to 1, which is expected to fire completion once, send a
        // second end message and stop the particle.
        Sweep(0.12f);
        Sweep(0.24f);
        Assert.Equal(1, done);
        Assert.Equal(1f, progress.Last());
        Assert.Equal(progress.Count, Sent("EVENT_UIEVENT_SET_PROGRESS"));
        Assert.Equal(2, Sent("EVENT_UIEVENT_END_PROGRESS"));
        Assert.False(swab.DragParticle.isPlaying);
        Assert.Equal(Color.red, Px(dirt, 32, 32));
        Assert.Equal(0f, Px(dirt, 32, 63).a);
    }

    [Fact]
    public void Beach_wipe_paints_three_layers_of_rising_alpha()
    {
        var sand = Painter(0, 0, Color.yellow);
        var rake = Tool<BeachWipeTool>(1, 0);
        rake.painters = new[] { sand };
        rake.particle = rake.gameObject.AddComponent<ParticleSystem>();
        Listen("BEACH_WIPE_ABOUT", "EVENT_UIEVENT_SET_PROGRESS", "EVENT_UIEVENT_END_PROGRESS");
        HostLoop.Frame();

        Press(1, 0);
        // Sweeps at most ten times, stopping early once the drag component is gone, since the tool
        // is expected to remove it when done.
        for (int i = 0; i < 10 && rake.GetComponent<SpriteDrag>(); i++)
        {
            Sweep(0);
        }

        Assert.Equal(3, Sent("BEACH_WIPE_ABOUT"));
        // The tool is expected to spawn three layers named "0clone" with alphas of one, two and
        // three thirds, each with its own render texture, while the source painter ends
        // transparent at full alpha.
        var layers = Object.FindObjectsOfType<RenderTexturePainter>().Where(p => p.name == "0clone").OrderBy(p => p.canvasAlpha).ToList();
        Assert.Equal(new[] { 0.333, 0.667, 1 }, layers.Select(p => Math.Round(p.canvasAlpha, 3)));
        Assert.Equal(Color.yellow, Px(layers[2], 16, 16));
        Assert.NotSame(sand.renderTexture, layers[0].renderTexture);
        Assert.Equal(0f, Px(sand, 16, 16).a);
        Assert.Equal(1f, sand.canvasAlpha);
        Assert.Null(rake.GetComponent<Collider2D>());
        Assert.True(Sent("EVENT_UIEVENT_SET_PROGRESS") > 0);
        Assert.Equal(1, Sent("EVENT_UIEVENT_END_PROGRESS"));
        Assert.False(rake.particle.isPlaying);
    }

    [Fact]
    public void Auto_wipe_paints_where_it_moves_and_Stop_breaks_the_stroke()
    {
        var glass = Painter(0, 0, Color.blue, 64);
        // Added without a drag setup: this tool paints wherever its transform moves, with no mouse
        // input.
        var sponge = Add<moveWipeTool>(-0.2f, -0.2f, "sponge");
        sponge.painters = new[] { glass };
        HostLoop.Frame();
        // Stop between the two frames breaks the stroke, so jumping from (-0.2,-0.2) to (0.2,0.2)
        // must leave the centre pixel unpainted while both ends are painted.
        sponge.Stop();
        sponge.transform.position = new Vector3(0.2f, 0.2f, 0);
        HostLoop.Frame();
        Assert.Equal(Color.blue, Px(glass, 12, 12));
        Assert.Equal(Color.blue, Px(glass, 52, 52));
        Assert.Equal(0f, Px(glass, 32, 32).a);

        // A tween back across the centre over 0.5 seconds, run for 0.6, is expected to paint the
        // centre pixel.
        sponge.transform.DOLocalMove(new Vector3(-0.2f, -0.2f, 0), 0.5f);
        HostLoop.Run(0.6f);
        Assert.Equal(Color.blue, Px(glass, 32, 32));
    }

    [Fact]
    public void Scribble_completes_when_every_painter_reaches_the_rate()
    {
        // Two painters stacked one unit apart; completion needs both to reach checkOverRate, not
        // just one.
        var a = Painter(0, 0, Color.red);
        var b = Painter(0, 1, Color.red);
        var crayon = Tool<SpriteScribbleTool>(1, 0.5f);
        crayon.painters = new[] { a, b };
        crayon.checkOverRate = 0.8f;
        int done = 0;
        crayon.onComplete = () => done++;
        HostLoop.Frame();

        Press(1, 0.5f);
        Sweep(0);
        // Rows at 0 and 0.92 are not enough for completion; the row at 1 is expected to finish the
        // second painter.
        Sweep(0.92f);
        Assert.Equal(0, done);
        Sweep(1);
        Assert.Equal(1, done);
        HostLoop.Run(0.4f);
        Release();
        Near(1, 0.5f, crayon.transform);
        // After completion and release the tool returns home and dragging stays disabled.
        Assert.False(crayon.GetComponent<SpriteDrag>().canDrag);
    }

    [Fact]
    public void Foam_tool_tapped_and_dragged_adds_foam_the_shower_washes_away()
    {
        var ui = Ui();
        var hand = Content.Ui<Image>("hand", ui);
        hand.gameObject.SetActive(false);
        var box = At(0, 0, "foams");
        var soap = Content.Ui<FoamTool>("soap", ui);
        // Three checkpoints at x 0, 0.5 and 1 on y=0; sweeping from -0.1 to 1.2 crosses all three,
        // giving three foam children.
        soap.checkData = Grid(20, 0, 0.5f, 1);
        soap.hand = hand;
        soap.foamPrefab = At(0, 0, "foam");
        soap.foamAddContainer = box;
        var shower = UTool<FoamCleanTool>(ui, 2, -1);
        shower.foamTools = new[] { soap };
        shower.GetComponent<UGUIDrag>().triggerPos = shower.transform;
        HostLoop.Frame();

        // Clicking selects the foam tool as the current tool and, after 0.6 seconds, shows the
        // hand fully opaque.
        Content.Click(soap);
        HostLoop.Run(0.6f);
        Assert.Same(soap, BaseTool.currentTool);
        Assert.Equal(1f, hand.color.a);
        Press(-0.2f, 0);
        Sweep(0, -0.1f, 1.2f, 0.1f);
        Release();
        Assert.Equal(3, box.childCount);

        // The shower drags through (0,0) and (0.5,0), which is expected to wash away two foams,
        // clear the current tool and hide the hand.
        UDrag(shower, 2, -1, 0, 0, 0.5f, 0);
        HostLoop.Run(0.6f);
        Assert.Null(BaseTool.currentTool);
        Assert.False(hand.gameObject.activeSelf);
        Assert.Equal(1, box.childCount);
    }

    [Fact]
    public void Sprite_foam_is_added_up_to_the_rate_then_cleaned_below_maxY()
    {
        var box = At(0, 0, "foams");
        var soap = Tool<SpriteFoamTool>(1, -1);
        // Four checkpoints with a 0.75 rate: three foams meet it, so reported progress is 3/4
        // divided by 0.75, reaching 1.
        soap.checkData = Grid(10, 0, 0.2f, 0.4f, 0.6f);
        soap.addFoamCompleteRate = 0.75f;
        soap.foamPrefab = At(0, -3, "foam");
        soap.foamAddContainer = box;
        var progress = new List<float>();
        int soaped = 0, cleaned = 0;
        soap.onProgress = progress.Add;
        soap.onComplete = () => soaped++;
        var sponge = Tool<SpriteFoamCleanTool>(1, -1.5f);
        sponge.foamTool = soap;
        sponge.maxY = 0.1f;
        sponge.triggerRadius = 0.15f;
        sponge.onComplete = () => cleaned++;
        HostLoop.Frame();

        Press(1, -1);
        Sweep(0, -0.1f, 0.8f, 0.05f);
        Assert.Equal(3, box.childCount);
        Assert.Equal(1f, progress.Max());
        Assert.Equal(0, soaped);
        // Completion is expected only after the 0.4 second wait, not during the sweep itself.
        HostLoop.Run(0.4f);
        Assert.Equal(1, soaped);
        Near(1, -1, soap.transform);
        Release();

        Press(1, -1.5f);
        // The sponge sweeps a row at y=0.5; all foam is expected to be removed, and the sponge
        // loses its collider and returns home.
        Sweep(0.5f, -0.1f, 0.5f, 0.05f);
        Release();
        HostLoop.Run(0.4f);
        Assert.Equal(1, cleaned);
        Assert.Equal(0, box.childCount);
        Assert.Null(sponge.GetComponent<Collider2D>());
        Near(1, -1.5f, sponge.transform);
    }

    [Fact]
    public void Bubbles_are_added_on_hover_up_to_maxCount_and_shrunk_away()
    {
        var body = Add<BoxCollider2D>(0, 0, "body");
        body.size = new Vector2(2, 1);
        var soap = Tool<SpriteAddBubbleTool>(2, 0);
        soap.cols = new Collider2D[] { body };
        soap.bubblePrefabs = new[] { At(0, -3, "bubble") };
        soap.bubbleContainer = At(0, 0, "bubbles");
        soap.maxCount = 3;
        int counted = 0, full = 0;
        soap.onCountChange.AddListener(() => counted++);
        soap.onComplete.AddListener(() => full++);
        var rinse = Tool<SpriteRemoveBubbleTool>(2, -1);
        rinse.TriggerPos = new List<Transform> { rinse.transform };
        rinse.triggerRadius = 2;
        HostLoop.Frame();
        // The target collider is expected to be disabled right after the first frame, before any
        // hover.
        Assert.False(body.enabled);

        Press(2, 0);
        // Ten mouse positions across the body, but maxCount caps the bubbles at three, with one
        // count event per bubble and one completion.
        Sweep(0, -0.9f, 0.9f, 0.2f);
        Release();
        HostLoop.Run(0.4f);
        Assert.Equal(new[] { 3, 3, 1 }, new[] { soap.bubbles.Count, counted, full });
        Assert.All(soap.bubbles, b => Assert.InRange(Math.Abs(b.localPosition.y), 0.3f, 0.7f));
        // Each new bubble is expected to sit 0.001 further back in z than the previous one.
        Assert.Equal(new[] { 0f, -0.001f, -0.002f }, soap.bubbles.Select(b => b.localPosition.z));
        Assert.False(body.enabled);

        // Linked only now, so the rinse tool has nothing to remove during the first drag.
        rinse.bubbleTool = soap;
        Press(2, -1);
        Mouse(-0.5f, 0);
        // Waits up to 5 seconds of host time for every bubble to shrink away.
        Assert.True(HostLoop.RunUntil(() => soap.bubbles.Count == 0, 5f));
        Release();
        HostLoop.Run(0.4f);
        Assert.Equal(0, soap.bubbleContainer.childCount);
        Near(2, -1, rinse.transform);
    }

    [Fact]
    public void Drags_keep_to_zone_and_line_arrive_and_return_home()
    {
        // A default BoxCollider2D is 1 by 1, so the zone spans -0.5 to 0.5 and a mouse at (3,3)
        // leaves the box at the corner (0.5,0.5).
        var zone = Add<BoxCollider2D>(0, 0, "zone");
        var box = Tool<SpriteDragTool>(0, 0);
        box.dragZone = zone;
        int moves = 0, arrived = 0;
        box.onDragMove.AddListener(() => moves++);
        var bead = Tool<SpriteDragLine>(-2, -1);
        bead.dragStartPos = At(-2, -1);
        bead.dragEndPos = At(-1, 1);
        var key = Tool<SpriteDistanceTool>(2, -1);
        key.endPos = At(2, 1);
        key.onArrived.AddListener(() => arrived++);
        var ui = Ui();
        var slider = UTool<UGUIDragLine>(ui, 0, -3);
        slider.dragStartPos = At(0, -3);
        slider.dragEndPos = At(2, -2);
        HostLoop.Frame();

        Press(0, 0);
        Mouse(3, 3);
        Near(0.5f, 0.5f, box.transform);
        Assert.True(moves > 0);
        Release();
        // Only 0.15 seconds of the return runs, so the box is grabbed again partway home; after
        // that drag it still returns to (0,0).
        HostLoop.Run(0.15f);
        var mid = box.transform.position;
        Press(mid.x, mid.y);
        Mouse(-1, 0);
        Release();
        HostLoop.Run(0.4f);
        Near(0, 0, box.transform);

        Press(-2, -1);
        Mouse(0, 0);
        // The bead is expected at (-1.5,0), the midpoint of its segment from (-2,-1) to (-1,1),
        // and a far mouse pins it at the segment end.
        Near(-1.5f, 0, bead.transform);
        Mouse(5, 5);
        Near(-1, 1, bead.transform);
        Release();

        Press(2, -1);
        Mouse(2, 0.5f);
        Assert.Equal(0, arrived);
        // At y=0.95 the key is 0.05 from its end point, which is expected to count as arrived,
        // while y=0.5 is not.
        Mouse(2, 0.95f);
        Assert.Equal(1, arrived);
        Release();

        Pointer(slider, 0, -3, ExecuteEvents.beginDragHandler);
        Pointer(slider, 1, -4, ExecuteEvents.dragHandler);
        // Dragging to (1,-4) is expected to put the slider at (1,-2.5), the midpoint of its
        // segment from (0,-3) to (2,-2); it returns home after the drag ends.
        Near(1, -2.5f, slider.transform);
        Pointer(slider, 1, -4, ExecuteEvents.endDragHandler);
        HostLoop.Run(0.4f);
        Near(0, -3, slider.transform);
    }

    [Fact]
    public void Hover_triggers_fire_over_their_targets_once_per_drag_when_asked()
    {
        var cup = Add<BoxCollider2D>(1, 1, "cup");
        var ui = Ui();
        var spoon = UTool<CollisionTriggerTool>(ui, -1, 1);
        spoon.colliders = new Collider2D[] { cup };
        // With sendHoverEvtOnce, moving over the cup twice in one drag gives one hover event, and
        // each new drag can give another.
        spoon.sendHoverEvtOnce = true;
        int hovers = 0;
        spoon.onHoverCollisionsEvt.AddListener(() => hovers++);
        var plate = Add<BoxCollider2D>(1, -1, "plate");
        var fork = Tool<SpriteCollisionTriggerTool>(-1, -1);
        fork.cols = new Collider2D[] { plate };
        int on = 0, off = 0, ends = 0;
        fork.onHover.AddListener(() => on++);
        fork.onHoverOut.AddListener(() => off++);
        fork.onEndDrag.AddListener(() => ends++);
        HostLoop.Frame();

        UDrag(spoon, -1, 1, 1, 1, 1.1f, 1, 1, 1);
        Assert.Equal(1, hovers);
        // The cup's collider is expected to be switched off after the hover.
        Assert.False(cup.enabled);
        HostLoop.Run(0.4f);
        UDrag(spoon, -1, 1, 1, 1);
        Assert.Equal(2, hovers);

        Press(-1, -1);
        Mouse(1, -1);
        Mouse(1.1f, -1);
        Assert.Equal(2, on);
        Mouse(0, -1);
        Assert.Equal(1, off);
        Release();
        // Two entries and two exits over the plate, the second exit coming at release, along with
        // one end-drag event.
        Assert.Equal(new[] { 2, 2, 1 }, new[] { on, off, ends });
    }

    [Fact]
    public void Eraser_clears_inited_painters_and_pen_draws_recolours_erases_wider()
    {
        var ui = Ui();
        var face = Painter(0, 0, Color.green, 64);
        // Only face is set up for erasing; hidden is inactive and must stay uninitialised after
        // the eraser passes.
        face.isShowSource = true;
        face.isErase = true;
        var hidden = Painter(0, 0, Color.green);
        hidden.gameObject.SetActive(false);
        var eraser = UTool<EarserTool>(ui, 1, 0);
        eraser.painterCanvas = new[] { face, hidden };
        HostLoop.Frame();
        Assert.Equal(Color.green, Px(face, 32, 32));

        UDrag(eraser, 1, 0, 0.1f, 0, -0.1f, 0);
        Assert.Equal(0f, Px(face, 32, 32).a);
        // The stroke along the middle clears the centre pixel but not the top row.
        Assert.Equal(Color.green, Px(face, 32, 63));
        Assert.False(hidden.isInited);

        var paper = Painter(0, 2, Color.white, 64);
        var pen = new GameObject("pen");
        // The pen object stays inactive; drawing goes through direct Draw and EndDraw calls with
        // screen points.
        pen.SetActive(false);
        var draw = pen.AddComponent<DrawTool>();
        draw.PainterCanvas = paper;
        draw.PenColor = Color.red;
        Action<float> line = y =>
        {
            draw.Draw(Scr(-0.3f, y));
            draw.Draw(Scr(0.3f, y));
            draw.EndDraw();
        };
        line(2);
        Assert.False(pen.activeSelf);
        // The recolour applies to the next line only, so the earlier red line keeps its colour.
        draw.ChangeColor(Color.blue);
        line(1.78f);
        Assert.Equal(Color.red, Px(paper, 32, 40));
        Assert.Equal(Color.blue, Px(paper, 32, 5));
        // In erase mode a line at y=2.18 clears the centre pixel while the blue line lower down
        // survives.
        draw.SetErase(true);
        line(2.18f);
        Assert.Equal(0f, Px(paper, 32, 32).a);
        Assert.Equal(Color.blue, Px(paper, 32, 5));
    }

    [Fact]
    public void Makeup_brush_paints_its_colour_on_the_face_layers_at_its_tip()
    {
        var ui = Ui();
        var lips = Painter(0, 0, Color.white, 64);
        var back = Painter(0, 0, Color.white, 64);
        var brush = UTool<MakeupTool>(ui, 1, 0.1f);
        brush.painterCanvas = lips;
        brush.painterCanvas2 = back;
        brush.sourceTex = Content.Sprite(Color.red, 64).texture;
        var tip = Content.Ui("tip", brush.transform);
        // The tip sits 0.1 below the brush, so dragging the brush along y=0.1 paints at y=0 on
        // both face layers.
        tip.localPosition = new Vector3(0, -0.1f, 0);
        brush.GetComponent<UGUIDrag>().triggerPos = tip;
        HostLoop.Frame();

        UDrag(brush, 1, 0.1f, 0.1f, 0.1f, -0.1f, 0.1f);
        Assert.Equal(Color.red, Px(lips, 32, 17));
        Assert.Equal(Color.red, Px(back, 32, 17));
        Assert.Equal(0f, Px(lips, 32, 55).a);
        HostLoop.Run(0.4f);
        // The jump is expected to lift the brush above its start within 0.1 seconds and land it
        // back home by 0.4.
        brush.PlayJumpAnim();
        HostLoop.Run(0.1f);
        Assert.True(brush.transform.position.y > 0.1f);
        HostLoop.Run(0.3f);
        Near(1, 0.1f, brush.transform);
    }

    [Fact]
    public void View_loads_streaming_textures_swaps_slots_missing_file_gives_null()
    {
        // Writes an 8 by 4 streaming PNG; the none.png paths have no file and must yield null
        // results.
        Content.Png("BBL1002/a.png", 8, 4);
        var view = Add<CommonViewManager>(0, 0, "view");
        var sr = Add<SpriteRenderer>(0, 0, "sr");
        var arm = Add<Bones2D.Armature>(0, 0, "arm");
        var hat = Add<SpriteRenderer>(0, 0, "hat");
        hat.transform.SetParent(arm.transform);
        hat.sprite = Content.Sprite(Color.white, 2);
        var got = new List<Texture2D>();
        var sprites = new List<Sprite>();
        int swaps = 0;
        view.LoadOrReplaceSpr("BBL1002/a.png", null, sprites.Add);
        view.LoadOrReplaceTex("BBL1002/a.png", sr, got.Add);
        view.LoadOrReplaceTex("BBL1002/none.png", null, got.Add);
        view.LoadTex("BBL1002/none.png", got.Add);
        // Only the loaded texture runs its callback; a call from the missing file would add 10 to
        // swaps.
        view.LoadT2DReplaceFrame("BBL1002/a.png", arm, "hat", () => swaps++);
        view.LoadT2DReplaceFrame("BBL1002/none.png", arm, "hat", () => swaps += 10);
        HostLoop.Run(0.2f);

        Assert.Equal(3, got.Count);
        Assert.Equal(new[] { 8, 4 }, new[] { got[0].width, got[0].height });
        Assert.Equal("BBL1002/a.png", got[0].name);
        Assert.Same(got[0], sr.sprite.texture);
        // 8 pixels spanning 0.08 world units means the replacement sprite uses 100 pixels per
        // unit.
        Assert.Equal(0.08f, sr.sprite.bounds.size.x, 4);
        Assert.Null(got[1] ?? got[2]);
        Assert.Equal(8, Assert.Single(sprites).texture.width);
        Assert.Equal(1, swaps);
        Assert.Equal(8, hat.sprite.texture.width);
    }

    [Fact]
    public void View_flies_tools_shows_hints_locks_others_while_one_is_dragged()
    {
        var view = Add<CommonViewManager>(0, 0, "view");
        view.finger = At(0, 0, "finger");
        view.arrow = At(0, 0, "arrow");
        var a = Tool<SpriteDragTool>(-1, 0).transform;
        var b = Tool<SpriteDragTool>(1, 0).transform;
        var tools = new List<Transform> { a, b };
        int first = 0, second = 0;
        HostLoop.Frame();

        // The second flight starts 0.5 seconds into the first and replaces it, so only the second
        // callback runs and the tool ends at (-1,-1).
        view.ToolFly(a, new Vector3(-1, 2, 0), () => first++);
        HostLoop.Run(0.5f);
        view.ToolFly(a, new Vector3(-1, -1, 0), () => second++);
        HostLoop.Run(1.2f);
        Assert.Equal(new[] { 0, 1 }, new[] { first, second });
        Near(-1, -1, a);

        // While locked, dragging b to (1,2) must leave it at (1,0).
        view.LockTools(tools);
        Press(1, 0);
        Mouse(1, 2);
        Release();
        Near(1, 0, b);
        view.UnLockTools(tools);

        view.FingerPToPByOne(Vector3.zero, Vector3.up, true);
        view.SetArrowMove(Vector3.zero, Vector3.zero, Vector3.right);
        HostLoop.Run(0.5f);
        Assert.True(view.finger.gameObject.activeSelf && view.finger.localPosition.y > 0);
        // Pressing one tool of the list is expected to hide the finger, disable the others' drag
        // and collider, and raise the pressed sprite's sorting order to 3; all of this is undone
        // 0.4 seconds after release.
        view.LocalBySameList(tools);
        Press(-1, -1);
        Assert.False(view.finger.gameObject.activeSelf);
        Assert.False(b.GetComponent<SpriteDrag>().enabled || b.GetComponent<Collider2D>().enabled);
        Assert.Equal(3, a.GetComponent<SpriteRenderer>().sortingOrder);
        Mouse(0, 2);
        Release();
        Assert.False(view.arrow.gameObject.activeSelf);
        HostLoop.Run(0.4f);
        Assert.True(b.GetComponent<SpriteDrag>().enabled && b.GetComponent<Collider2D>().enabled);
        Assert.Equal(0, a.GetComponent<SpriteRenderer>().sortingOrder);

        var points = new List<Vector3> { Vector3.right };
        // Each hint is started with true and then stopped with false, after which the finger is
        // expected to be hidden.
        view.FingerPToPByMore(points, points, true);
        view.FingerPToPByMore(points, points, false);
        HostLoop.Run(0.3f);
        Assert.False(view.finger.gameObject.activeSelf);
        view.FingerPToPByOneMore(points, Vector3.up, true);
        view.FingerPToPByOneMore(points, Vector3.up, false);
        HostLoop.Run(0.3f);
        Assert.False(view.finger.gameObject.activeSelf);
    }
}
