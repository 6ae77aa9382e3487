/*
 * Turns dragging a sprite into a layered wipe. Each template in painters gets a clone, and the
 * drag paints that clone at the pointer's screen position while the clone's PaintCompleteChecker
 * reports how much is covered. When a clone is full it is replaced by a fresh clone drawn at a
 * higher alpha, for three stages per painter. Each finished stage raises an event and moves the
 * progress bar. Start must run before any drag, since it subscribes the handlers and builds the
 * clones. The wipe ends once every painter is full on its last stage, which removes the drag and
 * runs the end handling.
 */
using System;
using System.Collections.Generic;
using Game.Manager;
using Game.Tool;
using UnityEngine;

public class BeachWipeTool : MonoBehaviour
{
    /// <summary>
    /// Templates that are copied into the painted clones. The drag handlers never draw on them
    /// directly; they only receive EndDraw through painterList.
    /// </summary>
    public RenderTexturePainter[] painters;
    private SpriteDrag m_drag;
    private SpriteRenderer m_render;
    private Sprite m_defaultSprite;
    private PaintCompleteChecker[] m_checkers;
    private RenderTexturePainter[] m_curPainters;

    [Header("Sound AudioClip")] public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundTipPath;
    private string dragingSoundGUID;

    private float _completeProgress;

    public Action<float> onProgress;

    public int CompleteProgress;

    public ParticleSystem particle;
    private bool isParticlePlaying = false;

    private void Start()
    {
        painterList = new List<RenderTexturePainter>();
        painterList.Clear();
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnDragAction += OnDragingAction;
        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;
        InitCheckers();
        // A value of 0 falls back to a 0.9 threshold; otherwise the percent is scaled down, so 80
        // gives 0.8.
        if (CompleteProgress == 0)
        {
            _completeProgress = 0.9f;
        }
        else
        {
            _completeProgress = CompleteProgress * 1.0f / 100;
        }
    }

    /// <summary>
    /// Current stage of each painter, from 1 to 3. It sets the clone's alpha and whether another
    /// clone may be made.
    /// </summary>
    private int[] m_index;
    /// <summary>
    /// The last stage already reported for each painter, so a full checker raises its event only
    /// once per stage.
    /// </summary>
    private int[] m_writeIndex;

    private void InitCheckers()
    {
        m_checkers = new PaintCompleteChecker[painters.Length];
        m_curPainters = new RenderTexturePainter[painters.Length];
        m_index = new int[painters.Length];
        m_writeIndex = new int[painters.Length];
        for (var i = 0; i < painters.Length; i++)
        {
            painterList.Add(painters[i]);
            // The stage starts at 1 while the matching m_writeIndex entry is 0, so the first full
            // stage is reported.
            m_index[i] = 1;
            var paint = Instantiate(painters[i].gameObject);
            m_curPainters[i] = paint.GetComponent<RenderTexturePainter>();
            m_checkers[i] = paint.GetComponent<PaintCompleteChecker>();
            paint.name = i + "clone";
            paint.transform.parent = painters[i].transform.parent;
            // Offsets the clone a tiny step along local z from its template so the two do not
            // share a depth.
            paint.transform.localPosition = painters[i].transform.localPosition + new Vector3(0, 0, -0.0001f);
            paint.transform.localScale = painters[i].transform.localScale;
            paint.transform.localRotation = painters[i].transform.localRotation;
            m_curPainters[i].Init();
            // Both the template and its clone are kept so that ending a drag can call EndDraw on
            // each.
            painterList.Add(paint.GetComponent<RenderTexturePainter>());
        }
    }

    #region 拖拽扫帚相关回调

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }

        if (dragingToolSound)
        {
            dragingSoundGUID = AudioManager.Instance.PlayMusic(dragingToolSound);
        }

        Messenger.DispatchEvent("EVENT_UIEVENT_BEGIN_PROGRESS", drag.name);
    }

    /// <summary>
    /// Counts finished stages across all painters; the progress bar is built from this count.
    /// </summary>
    int finishedLayerCount = 0;
    private void OnDragingAction(SpriteDrag drag)
    {
        // Uses triggerPos when it is assigned, otherwise the dragged transform.
        var pos = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        var screenPos = Camera.main.WorldToScreenPoint(pos.position);
        var isComplete = true;
        float sumProgress = 0;
        for (var i = 0; i < m_curPainters.Length; i++)
        {
            // The alpha grows with the stage: 1/3 at stage 1, 2/3 at stage 2 and 1 at stage 3.
            m_curPainters[i].canvasAlpha = (255f / 3f / 255f) * m_index[i];
            m_curPainters[i].Drawing(screenPos, null);
            m_checkers[i].Drawing(screenPos, null);
            sumProgress += m_checkers[i].Progress;
            if (m_checkers[i] != null && m_checkers[i].Progress < 1)
            {
                isComplete = false;
            }

            if (m_checkers[i] != null && m_checkers[i].Progress >= 1 && m_writeIndex[i] != m_index[i])
            {
                m_writeIndex[i] = m_index[i];
                Debug.LogError("flag:" + i + "index:" + (m_index[i] - 1));
                // Sends the painter index and the zero-based stage (0, 1 or 2).
                Messenger.DispatchEvent("BEACH_WIPE_ABOUT", i, m_index[i] - 1);
                finishedLayerCount++;
            }

            // A full clone below stage 3 is replaced and its stage raised. isComplete is forced
            // false so the wipe cannot end in the same pass that starts a new stage.
            if (m_checkers[i].Progress >= 1 && m_index[i] < 3)
            {
                CreateTempPainter(i);
                m_index[i]++;
                isComplete = false;
            }
        }

        // Reached only when every checker is full and no stage advanced this pass, which means all
        // painters are at stage 3.
        if (isComplete)
        {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
            m_drag.canDrag = false;
            // Removing the collider and the drag component stops any further drag input.
            Destroy(m_drag.GetComponent<Collider2D>());
            Destroy(m_drag);
            Messenger.DispatchEvent("EVENT_UIEVENT_SET_PROGRESS", 1f, string.Empty);
            // The removed drag raises no end of drag, so its end handling runs now.
            OnEndDragAction(drag);
        }
        else
        {
            if (!isParticlePlaying)
            {
                particle.Play();
                isParticlePlaying = true;
            }
            if (onProgress != null)
            {
                // Reports the average coverage of the current clones across all painters.
                onProgress(sumProgress / painters.Length);
            }

            float progress = sumProgress / painters.Length;
            
            if (CompleteProgress != 0)
            {
                progress *= 100f / CompleteProgress;
            }
            
            if (progress >= 1f)
            {
                progress = 0.99f;
            }
            
            // The bar follows the finished-stage count, not painted coverage. For example, four
            // finished stages show 0.4, and from 0.9 upward the bar is shown full.
            float scale = finishedLayerCount * 0.1f;
            if (scale >= 0.9)
            {
                scale = 1f;
            }

            Messenger.DispatchEvent("EVENT_UIEVENT_SET_PROGRESS", scale, string.Empty);
        }
    }

    private List<RenderTexturePainter> painterList;

    /// <summary>
    /// Runs on every end of drag, and once more from the drag handler when the wipe completes. It
    /// stops effects and sound, then calls EndDraw on the current painters, their checkers and
    /// every painter in painterList.
    /// </summary>
    private void OnEndDragAction(SpriteDrag drag)
    {
        isParticlePlaying = false;
        particle.Stop();
        if (dragingToolSound)
        {
            AudioManager.Instance.StopMusicByGUID(dragingSoundGUID);
        }

        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }

        // Restores the sprite captured in Start.
        m_render.sprite = m_defaultSprite;
        for (var i = 0; i < m_curPainters.Length; i++)
        {
            m_curPainters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        foreach (var each in painterList)
        {
            each.EndDraw();
        }
        Messenger.DispatchEvent("EVENT_UIEVENT_END_PROGRESS", drag.name);
    }

    /// <summary>
    /// 创建临时笔刷
    /// </summary>
    protected virtual void CreateTempPainter(int index)
    {
        // Uses the same placement as InitCheckers, but the caller advances the stage. The replaced
        // clone stays in the scene and in painterList.
        var paint = Instantiate(painters[index].gameObject);
        m_curPainters[index] = paint.GetComponent<RenderTexturePainter>();
        m_checkers[index] = paint.GetComponent<PaintCompleteChecker>();
        paint.name = index + "clone";
        paint.transform.parent = painters[index].transform.parent;
        paint.transform.localPosition = painters[index].transform.localPosition + new Vector3(0, 0, -0.0001f);
        paint.transform.localScale = painters[index].transform.localScale;
        paint.transform.localRotation = painters[index].transform.localRotation;
        m_curPainters[index].Init();
        painterList.Add(paint.GetComponent<RenderTexturePainter>());
    }

    #endregion
}
