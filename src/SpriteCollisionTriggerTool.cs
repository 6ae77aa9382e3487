/*
 * Turns a dragged sprite into a trigger that reports when it is held over one of its target
 * colliders, with visuals and sounds for drag start and end. A SpriteDrag on the same object
 * supplies begin, end and tween-back callbacks plus hover and hover-out calls. With sendHoverOnce
 * set, the first matching hover latches m_hasSentHover and later hovers are ignored until the tool
 * tweens back or the component is disabled. Otherwise every matching hover raises onHover and
 * loops the hover sound until hover-out.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 
/// 拖拽触发器工具
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Sprite usedSprite;
    public GameObject shadow;
    public Collider2D[] cols;
    /// <summary>
    /// When set, the hover fires a single time per trip rather than on every matching hover call.
    /// </summary>
    public bool sendHoverOnce = false;// 是否保持悬停, 即悬停之后没有离开的过程
    protected SpriteDrag m_drag;
    /// <summary>
    /// Latched by the first matching hover. It is cleared only in OnTweenBackAction and OnDisable;
    /// a drop alone does not clear it.
    /// </summary>
    protected bool m_hasSentHover = false; //tool 是否保持悬停

    [SerializeField]
    protected UnityEvent m_onHover = new UnityEvent();
    public UnityEvent onHover { get { return m_onHover; } }
    /// <summary>
    /// Raised from OnToolHoverOut, which the drag end also calls, so listeners hear it on every
    /// drop as well as on leaving a target.
    /// </summary>
    public UnityEvent onHoverOut;
    [SerializeField]
    protected UnityEvent m_onBeginDrag = new UnityEvent();
    public UnityEvent onBeginDrag { get { return m_onBeginDrag; } }
    [SerializeField]
    protected UnityEvent m_onEndDrag = new UnityEvent();
    public UnityEvent onEndDrag { get { return m_onEndDrag; } }

    private Collider2D m_hoverCollider2D;
    public Collider2D hoverCollider2D { get { return m_hoverCollider2D; } }
    protected SpriteRenderer m_render;
    protected Sprite m_default;
    public Sprite defaultSprite { get { return m_default; } }

    //# sound effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;  //点击工具之后, 没有拖动之前的提示音效

    public ParticleSystem dragingParticle;
    public Transform tips, draggingTips;

    // Use this for initialization
    protected virtual void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.sendHoverEvent = true;
        m_drag.onHoverMethodName = "OnToolHover";
        // These strings match the names of the OnToolHover overloads and OnToolHoverOut below, so
        // a rename must change both.
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnTweenBackAction += OnTweenBackAction;
        if (m_drag.dragTarget == null)
        {
            m_drag.dragTarget = m_drag.transform;
        }
        m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        if (m_render)
        {
            m_default = m_render.sprite;
        }
    }

    protected virtual void OnTweenBackAction(SpriteDrag obj)
    {
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (shadow)
        {
            shadow.SetActive(true);
        }
        // Re-arms the one-shot hover for the next trip.
        m_hasSentHover = false;
    }
    protected virtual void OnToolHover(GameObject target)
    {
        //do nothing!
    }
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (sendHoverOnce)
        {
            if (m_hasSentHover)
            {
                return;
            }
        }
        // Only the first collider in the array is checked, so at least one entry is expected.
        var hover = hoverObjs[0];
        foreach (var col in cols)
        {
            if (col && col.gameObject == hover.gameObject)
            {
                if (!string.IsNullOrEmpty(hoverSoundPath))
                {
                    // A one-shot hover gets a single sound effect; repeated hovers use the looping
                    // music call, which hover-out stops by path.
                    if (sendHoverOnce)
                    {
                        AudioManager.Instance.PlaySoundEffect(hoverSoundPath, 1f);
                    }
                    else
                    {
                        AudioManager.Instance.PlayMusic(hoverSoundPath);
                    }
                }

                m_hoverCollider2D = hover;
                // Set on every match, but it only blocks later hovers when sendHoverOnce is on.
                m_hasSentHover = true;
                m_onHover.Invoke();
                break;
            }
        }
    }
    protected virtual void OnToolHoverOut()
    {
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        m_hoverCollider2D = null;
        onHoverOut.Invoke();
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(true);
        }
        if (tips)
        {
            tips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(beginDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(beginDragSoundPath, 1f);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            //播放循环音效
            AudioManager.Instance.PlayMusic(draggingSoundPath);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1f, false, false, true);
        }

        if (shadow)
        {
            shadow.SetActive(false);
        }
        if (m_render && usedSprite)
        {
            m_render.sprite = usedSprite;
        }
        m_onBeginDrag.Invoke();
    }
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (draggingTips)
        {
            draggingTips.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(hoverSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
        if (!string.IsNullOrEmpty(draggingSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }
        // Runs the hover-out path even when nothing was hovered, so onHoverOut fires on every
        // drop.
        OnToolHoverOut();
        if (m_render)
        {
            m_render.sprite = m_default;
        }

        m_hoverCollider2D = null;
        // Unlike the bubble tool, this also fires from OnDisable during a drag, when drag is null.
        m_onEndDrag.Invoke();
    }

    private void OnDisable()
    {
        m_hasSentHover = false;
        // Only a drag in progress is ended; with none, no listener hears of a drop.
        if (m_drag && m_drag.isDragging)
        {
            OnEndDragAction(null);
        }
    }
}
