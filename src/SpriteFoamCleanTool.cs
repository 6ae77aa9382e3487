/*
 * Lets the player scrub foam away with a dragged sprite. SpriteDrag supplies begin, per-step, end
 * and tween-back callbacks. Each drag step keeps the tool below maxY in local space and asks the
 * linked SpriteFoamTool to remove foam within triggerRadius of the tool's trigger point. Once that
 * tool reports everything clean, Over locks dragging, sends the tool back and removes its
 * collider. onComplete is then raised from the tween-back callback rather than at the moment
 * cleaning ends.
 */
using UnityEngine;

/// <summary>
/// 
/// 清理泡沫工具
/// </summary>
public class SpriteFoamCleanTool : MonoBehaviour
{
    public Sprite used;
    public ParticleSystem dragParticle;
    /// <summary>
    /// Holds the foam; it must be assigned, since every drag step calls it.
    /// </summary>
    public SpriteFoamTool foamTool;
    /// <summary>
    /// A plain C# delegate, invoked only when set.
    /// </summary>
    public System.Action onComplete;
    protected SpriteDrag m_drag;
    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;  //点击工具之后, 没有拖动之前的提示音效

    private int m_count;
    private bool m_isOver;
    private Sprite m_default;
    private SpriteRenderer m_render;
    public float triggerRadius = 0.5f;
    /// <summary>
    /// A ceiling on the tool's local y during a drag; there is no floor or x limit.
    /// </summary>
    public float maxY;
    // Use this for initialization
    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnTweenBackAction += OnTweenBackAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        if (m_drag.dragTarget)
        {
            m_render = m_drag.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }
        // A SpriteRenderer must exist on the drag target, or on this object when there is no
        // target, because it is read here without a check.
        m_default = m_render.sprite;
    }

    private void OnTweenBackAction(SpriteDrag obj)
    {
        if (m_isOver)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
        m_render.sprite = m_default;
    }

    protected virtual void OnDragAction(SpriteDrag obj)
    {
        var pos = obj.dragTarget.localPosition;
        // For example, with maxY 2, a local y of 2.5 is pulled back to 2.
        if (pos.y > maxY)
        {
            pos.y = maxY;
        }
        obj.dragTarget.localPosition = pos;

        // triggerPos, when set, gives a scrubbing point separate from the dragged transform's own
        // origin.
        Transform t = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        foamTool.RemoveFoam(t.position, triggerRadius);
        if (foamTool.IsCleanOver())
        {
            Over();
        }
    }
    /// <summary>
    /// Ends the task: sounds stop, dragging is switched off and the tool is sent back.
    /// </summary>
    protected void Over()
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        // Must be set before the tool returns, since OnTweenBackAction checks this flag to decide
        // whether to raise onComplete.
        m_isOver = true;
        m_drag.BackPosition();
        // Removing the collider leaves the tool unable to be grabbed again.
        Destroy(GetComponent<Collider2D>());
        if (dragParticle)
        {
            dragParticle.Stop();
        }
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
        if (used)
        {
            m_render.sprite = used;
        }
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
        if (dragParticle)
        {
            dragParticle.Play();
        }
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath, 1f);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1f, false, false, true);
        }
    }
    /// <summary>
    /// The sprite is not restored here; OnTweenBackAction puts it back once the tool has returned.
    /// </summary>
    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if (dragParticle)
        {
            dragParticle.Stop();
        }
    }
}
