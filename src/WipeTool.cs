/*
 * Wipes one or more render-texture painters with the dragged tool and reports the result through
 * callbacks and Messenger events. Start pairs each painter with the completion checker on its
 * GameObject and turns CompleteProgress, a whole percent, into the threshold each checker must
 * reach. Every drag step draws at the trigger or target screen position, plays a one-off particle
 * for each painter that becomes fully wiped, and sends progress. While dragging, Update alternates
 * the two used sprites. When every checker reaches the threshold, the tool can destroy its drag
 * component and painters, fires onProgress(1) and onComplete, runs its end-drag handling and, if
 * the drag survives, detaches and disables itself.
 */
using System;
using UnityEngine;


/// <summary>
/// 游戏拖拽类.
/// </summary>
public class WipeTool : MonoBehaviour
{
    public Sprite usedSprite1;
    public Sprite usedSprite2;
    public RenderTexturePainter[] painters;

    public System.Action onComplete;
    public System.Action<float> onProgress;

    /// <summary>
    /// Percent every painter must reach to finish; 0 means the default of 90, and 80 gives 0.8.
    /// </summary>
    public int CompleteProgress = 0;

    public GameObject tip;
    public GameObject draggingTip;

    /// <summary>
    /// isDeletePainters destroys the painter objects on completion, isDeleteDrag destroys the drag
    /// component and its collider, and isAddBubble sends the give-progress event in place of the
    /// set-progress event and skips the end event.
    /// </summary>
    public bool isDeletePainters = false;
    public bool isDeleteDrag = false;
    public bool isAddBubble = false;

    /// <summary>
    /// Played by painter index the first time that painter is fully wiped; painters beyond the
    /// array's length get no particle.
    /// </summary>
    public ParticleSystem[] particles;

    private bool[] hasPlayedParticle;

    SpriteDrag m_drag;
    private Collider2D m_colliderSelf;
    SpriteRenderer m_render;
    Sprite m_defaultSprite;

    PaintCompleteChecker[] m_checkers;

    [Header("Particle")]
    public ParticleSystem DragParticle;

    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundTipPath;

    /// <summary>
    /// Handle returned when the looping drag sound starts, used to stop that sound.
    /// </summary>
    string dragingSoundGUID;

    void Start()
    {
        m_colliderSelf = GetComponent<Collider2D>();
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnDragAction += OnDragingAction;
        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;

        m_checkers = new PaintCompleteChecker[painters.Length];

        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }

        if (CompleteProgress == 0)
        {
            _completeProgress = 0.9f;
        }
        else
        {
            _completeProgress = CompleteProgress * 1.0f / 100.0f;
        }
        // Stays null when there are no particles, and the particle check during dragging then
        // skips.
        if (particles != null && particles.Length > 0)
        {
            hasPlayedParticle = new bool[particles.Length];
        }
    }

    /// <summary>
    /// The collider and the drag flag are switched together, so the tool can be neither picked up
    /// nor dragged while off.
    /// </summary>
    public void EnableDrag(bool value)
    {
        m_colliderSelf.enabled = value;
        m_drag.canDrag = value;
    }

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (tip)
        {
            // The tip is destroyed rather than hidden, so it never returns after the first drag.
            Destroy(tip);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound, 1, 0);
        }
        if (dragingToolSound)
        {
            this.dragingSoundGUID = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true, false);
        }

        // Sends the drag object's name so the listener can tell which tool started.
        Messenger.DispatchEvent<string>("EVENT_UIEVENT_BEGIN_PROGRESS", drag.name);
    }

    private void OnDragingAction(SpriteDrag drag)
    {
        if (DragParticle != null && !DragParticle.isPlaying)
        {
            DragParticle.Play();
        }
        Transform pos = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos.position);
        bool bIsOver = true;
        float progress = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(screenPos, null, false);
            m_checkers[i].Drawing(screenPos, null);
            if (m_checkers[i].Progress < _completeProgress)
            {
                bIsOver = false;
            }
            progress += m_checkers[i].Progress;

            // Sent on every drag step for as long as that painter stays fully wiped, not just
            // once.
            if (m_checkers[i].Progress >= 1)
                Messenger.DispatchEvent<Transform>("EVENT_UIEVENT_PAINTER_PROGRESS", painters[i].transform);

            if (particles != null && hasPlayedParticle != null &&
                particles.Length > 0 && i >= 0 && i < particles.Length &&
                m_checkers[i].Progress >= 1 && !hasPlayedParticle[i])
            {
                particles[i].Play();
                AudioManager.Instance.PlaySoundEffect("Tools/particle", 1f, 0f, true);
                hasPlayedParticle[i] = true;
            }
        }

        if (bIsOver)
        {
            if (dragingToolSound)
            {
                AudioManager.Instance.StopMusicByGUID(this.dragingSoundGUID);
            }

            // With the drag destroyed there is no event source left, which is why the handlers are
            // detached below only when it survives.
            if (isDeleteDrag)
            {
                m_drag.canDrag = false;
                Destroy(m_drag.GetComponent<Collider2D>());
                Destroy(m_drag);
            }
            if (isDeletePainters)
            {
                for (int i = 0; i < painters.Length; i++)
                {
                    Destroy(painters[i].gameObject);
                }
            }
            if (draggingTip)
            {
                draggingTip.SetActive(false);
            }

            if (onProgress != null)
            {
                // Full progress is reported before onComplete runs.
                onProgress(1);
            }

            if (onComplete != null)
                onComplete();

            if (!isAddBubble)
            {
                Messenger.DispatchEvent<float, string>("EVENT_UIEVENT_SET_PROGRESS", 1f, "Tools/swab");
            }
            else
            {
                Messenger.DispatchEvent("EVENT_UIEVENT_GIVE_PROGRESS", 1f);
            }

            // The tool is done mid-drag and no end-of-drag event reaches it any more, so its end
            // handling runs now.
            OnEndDragAction(drag);

            if (!isDeleteDrag)
            {
                this.m_drag.OnBeginDragAction -= this.OnBeginDragAction;
                this.m_drag.OnEndDragAction -= this.OnEndDragAction;
                this.m_drag.OnDragAction -= this.OnDragingAction;
                // A disabled component no longer gets Update calls, so the sprite alternation
                // stops as well.
                this.enabled = false;
            }
        }
        else
        {
            // The callback gets the raw average, while the UI event gets it scaled by 100 /
            // CompleteProgress so the bar fills at the threshold: with 80, an average of 0.6 is
            // sent as 0.75. With CompleteProgress 0 nothing is scaled.
            if (onProgress != null)
            {
                onProgress(progress / painters.Length);
            }
            float progressF = progress / painters.Length;
            if (CompleteProgress != 0)
            {
                //销毁前进度条就剩0.9（已销毁90%）
                progressF = progressF * (100.0f / CompleteProgress);
            }

            if (!isAddBubble)
            {
                Messenger.DispatchEvent<float, string>("EVENT_UIEVENT_SET_PROGRESS", progressF, "Tools/swab");
            }
            else
            {
                Messenger.DispatchEvent("EVENT_UIEVENT_GIVE_PROGRESS", progressF);
            }
        }
    }

    private void OnEndDragAction(SpriteDrag drag)
    {
        if (DragParticle != null)
        {
            DragParticle.Stop();
        }
        if (dragingToolSound)
        {
            AudioManager.Instance.StopMusicByGUID(this.dragingSoundGUID);
        }
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound, 1, 0);
        }

        // Restores the sprite and ends the strokes, so the next drag starts new ones.
        m_render.sprite = m_defaultSprite;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        // Only sent outside bubble mode.
        if (!isAddBubble)
        {
            Messenger.DispatchEvent("EVENT_UIEVENT_END_PROGRESS", drag.name);
        }
    }

    private int m_tick;

    private float _completeProgress;

    /// <summary>
    /// Runs only while dragging with usedSprite2 set. The counter shows usedSprite1 at 1 and
    /// usedSprite2 at 10 and wraps after 21, so sprite 1 shows for 9 frames and sprite 2 for 12.
    /// The counter is not reset on end drag.
    /// </summary>
    void Update()
    {
        if (m_drag && m_drag.isDragging && usedSprite2)
        {
            m_tick++;
            if (m_tick == 1)
            {
                m_render.sprite = usedSprite1;
            }
            else if (m_tick == 10)
            {
                m_render.sprite = usedSprite2;
            }
            else if (m_tick > 20)
            {
                m_tick = 0;
            }
        }
    }
}
