/*
 * Tracks a dragged sprite and raises onArrived the first time in each drag that it comes within
 * tolerant of endPos, measured on x and y only. SpriteDrag supplies the begin, per-step and end
 * callbacks. Drag start resets the arrival flag, swaps in usedSprite and starts the particles,
 * tips and sounds; drag end reverses them unless keepUsed holds the swapped sprite.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

//距离工具
public class SpriteDistanceTool : MonoBehaviour
{
    public Transform endPos;
    protected SpriteDrag m_drag;
    public Sprite usedSprite;
    /// <summary>
    /// When true, usedSprite stays on the target after the drop instead of the earlier sprite being
    /// put back.
    /// </summary>
    public bool keepUsed;
    //# sound effect
    public string beginDragSoundPath;
    public string draggingSoundPath;
    public string hoverSoundPath;
    public string startDragSoundTipPath;  //点击工具之后, 没有拖动之前的提示音效
    private SpriteRenderer m_render;
    private Sprite m_default;
    public ParticleSystem dragingParticle;
    public Transform tips, draggingTips;

    /// <summary>
    /// Strict upper bound on x and y distance to endPos: with 0.1, a gap of 0.05 arrives and a gap
    /// of exactly 0.1 does not.
    /// </summary>
    public float tolerant = 0.1f;
    /// <summary>
    /// Cleared at each drag start, so arrival can fire again in a later drag but never twice in
    /// one.
    /// </summary>
    private bool m_isArrived;

    [SerializeField]
    protected UnityEvent m_OnArrived = new UnityEvent();
    public UnityEvent onArrived { get { return m_OnArrived; } }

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
        // This runs on every drag step; onArrived fires only the first time in a drag that the
        // target comes in range.
        if (endPos && !m_isArrived && Vector2.Distance(endPos.position, m_drag.dragTarget.position) < tolerant)
        {
            //到达目的地
            m_isArrived = true;
            m_OnArrived.Invoke();
        }
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        m_isArrived = false;
        // The renderer is looked up only when there is a sprite to swap, and only once; later
        // drags reuse it.
        if (usedSprite && !m_render)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        if (m_render && usedSprite)
        {
            // The current sprite is saved at each drag start, so whatever the target shows then is
            // what a drop restores.
            m_default = m_render.sprite;
            m_render.sprite = usedSprite;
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
    }
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        // Restoring needs all three, so a drag that never swapped a sprite leaves the renderer
        // alone.
        if (!keepUsed)
        {
            if (m_render && m_default && usedSprite)
            {
                m_render.sprite = m_default;
            }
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
        // Ends any effects and sounds with a null drag; no event is raised here.
        OnEndDragAction(null);
    }
}
