/*
 * Keeps a dragged sprite inside an optional rectangular zone and raises onDragMove on each drag
 * step that moves it far enough. SpriteDrag supplies begin, per-step and end callbacks.
 * OnBeginDragAction records the start position and the current sprite, then swaps in usedSprite
 * and starts effects and sounds. OnDragAction clamps the position, compares it with the previous
 * step and stores it for the next one. OnEndDragAction restores the sprite and stops the effects.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 
/// 拖拽工具
/// </summary>
public class SpriteDragTool : MonoBehaviour
{
    protected SpriteDrag m_drag;
    public Sprite usedSprite;
    //# sound effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;  //点击工具之后, 没有拖动之前的提示音效

    public ParticleSystem dragingParticle;
    public Transform tips, draggingTips;

    [SerializeField]
    protected UnityEvent m_onDragMove = new UnityEvent();
    public UnityEvent onDragMove { get { return m_onDragMove; } }
    /// <summary>
    /// Per-step distance the target must cover for onDragMove to fire.
    /// </summary>
    public float moveDistance = 0.02f;

    [Header("Drager Settting")]
    public Collider2D dragZone;
    Vector2 m_dragPos;

    private Sprite m_defaultSprite;
    private SpriteRenderer m_sr;

    // Use this for initialization
    protected virtual void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnDragAction += OnDragAction;
    }

    protected virtual void OnDragAction(SpriteDrag drag)
    {
        //constrain in dragZone
        if (dragZone)
        {
            var pos = m_drag.dragTarget.position;
            var bounds = dragZone.bounds;
            // Clamping happens before the move check, so pushing against an edge gives no movement
            // and no onDragMove.
            pos.x = Mathf.Clamp(pos.x, bounds.min.x, bounds.max.x);
            pos.y = Mathf.Clamp(pos.y, bounds.min.y, bounds.max.y);
            m_drag.dragTarget.position = pos;
        }

        var curPos = (Vector2)m_drag.dragTarget.position;
        // Measured from the previous step, not from the drag start: with 0.02, a 0.03 step fires,
        // while many 0.01 steps never do.
        if (Vector2.Distance(curPos, m_dragPos) > moveDistance)
        {
            m_onDragMove.Invoke();
        }
        m_dragPos = curPos;
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        // The renderer and its sprite are read fresh at every drag start, so the drop restores
        // what was shown at that moment.
        m_sr = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        if (m_sr)
        {
            m_defaultSprite = m_sr.sprite;
        }
        if (usedSprite && m_sr)
        {
            m_sr.sprite = usedSprite;
        }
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
        // Seeds the move check so that the first step is measured from where the drag began.
        m_dragPos = m_drag.dragTarget.position;
    }
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        // Restores only when a sprite was swapped in at drag start.
        if (usedSprite && m_sr)
        {
            m_sr.sprite = m_defaultSprite;
        }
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
    }

    private void OnDisable()
    {
        OnEndDragAction(null);
    }
}
