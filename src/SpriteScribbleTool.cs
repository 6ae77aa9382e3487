/*
 * Paints into one or more render-texture painters wherever the dragged tool is, and watches a
 * completion checker beside each painter. On every drag step the trigger point, or the dragged
 * target when none is set, is turned into a screen position and drawn into each painter and its
 * checker. The task ends only when each checker's progress reaches checkOverRate. Then the strokes
 * end, dragging stops, the tool goes back and onComplete runs at once. Ending a drag early only
 * ends the strokes, so painting resumes on the next drag.
 */
using System;
using UnityEngine;


/// <summary>
/// 移动1个顶点任何形状涂抹.
/// </summary>
public class SpriteScribbleTool : MonoBehaviour
{
    public Action onComplete;
    public Action<float> onProgress;

    public Sprite usedSprite;
    public RenderTexturePainter[] painters;

    /// <summary>
    /// Index-aligned with painters: each checker is read from its painter's GameObject, so every
    /// painter needs one.
    /// </summary>
    PaintCompleteChecker[] m_checkers;

    SpriteDrag m_drag;
    private Sprite m_default;
    private SpriteRenderer m_render;
    /// <summary>
    /// Progress that each checker separately must reach before the task ends.
    /// </summary>
    public float checkOverRate = 0.9f;

    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        // Unlike the other tools, the renderer is taken from this object, not from the drag
        // target.
        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;

        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        m_checkers = new PaintCompleteChecker[painters.Length];

        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }

        if (usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath, 1, 0, true);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true, true);
        }
    }

    void OnDragAction(SpriteDrag obj)
    {
        Transform pos = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos.position);
        // Starts true so that any one checker below the rate clears it; with no painters it stays
        // true and the first drag step ends the task.
        bool bIsOver = true;
        float progress = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(screenPos, null, false);
            m_checkers[i].Drawing(screenPos, null);
            if (m_checkers[i].Progress < checkOverRate)
            {
                bIsOver = false;
            }
            progress += m_checkers[i].Progress;
        }

        if (bIsOver)
        {
            OnOver();
        }
        else if (onProgress != null)
        {
            // Average progress shifted up by the part that is not required: painters at 0.8 and
            // 0.7 with rate 0.9 give 0.75 + 0.1 = 0.85.
            onProgress(progress / painters.Length + (1 - checkOverRate));
        }
    }

    /// <summary>
    /// onComplete runs right after BackPosition starts the return, not when the tween back ends,
    /// and no final onProgress call is made.
    /// </summary>
    private void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        m_drag.BackPosition();
        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        if (onComplete != null)
            onComplete();
    }

    void OnEndDragAction(SpriteDrag obj)
    {
        m_render.sprite = m_default;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }
}
