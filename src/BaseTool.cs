using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the UGUI drag tools: routes the UGUIDrag on its object to the OnDragTool* methods and
/// plays the tool sounds.
/// </summary>
public abstract class BaseTool : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The selected click-to-use tool (FoamTool), null when none is.
    /// </summary>
    public static BaseTool currentTool;

    [Header("Base Tool")]
    public bool keepStatus;
    public Sprite tool_used_sprite;
    public Image tool_default_Image;

    [Header("Sound")]
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string endDragSoundPath;

    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();

    protected UGUIDrag m_drag;
    protected Sprite m_tool_default_sprite;
    protected string m_dragingToolSoundId;

    private Tween m_rotateTween;
    private Tween m_scaleTween;
    private Vector3 m_defaultAngles;
    private Vector3 m_defaultScale;

    protected virtual void Start()
    {
        if (tool_default_Image)
        {
            m_tool_default_sprite = tool_default_Image.sprite;
        }
        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnDragAction += OnDragTool;
            m_drag.OnEndDragAction += OnDragToolEnd;
            m_drag.OnTweenOverAction += OnDragToolTweenOver;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The release at the end of a drag is not a tap.
        if (!eventData.dragging)
        {
            OnClickTool();
        }
    }

    protected virtual void OnClickTool()
    {
    }

    // The current tool plays its own sounds in its click-to-use mode (FoamTool.Update), so the drag
    // sounds are left to it.
    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (currentTool == this)
        {
            return;
        }
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if (dragingToolSound)
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound);
        }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath);
        }
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (currentTool == this)
        {
            return;
        }
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if (!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }
    }

    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
    }

    public abstract void ResetStatus();

    public abstract void InitStatus();

    /// <summary>
    /// The selection animation: the tool tilts and grows a little. ResetAnim undoes it.
    /// </summary>
    public void PlayRotateAnim()
    {
        ResetAnim();
        m_defaultAngles = transform.localEulerAngles;
        m_defaultScale = transform.localScale;
        m_rotateTween = transform.DOLocalRotate(m_defaultAngles + new Vector3(0f, 0f, 30f), 0.3f, RotateMode.FastBeyond360);
        m_scaleTween = transform.DOScale(m_defaultScale * 1.2f, 0.3f);
    }

    public void ResetAnim()
    {
        if (m_rotateTween == null)
        {
            return;
        }
        m_rotateTween.Kill();
        m_scaleTween.Kill();
        m_rotateTween = null;
        transform.localEulerAngles = m_defaultAngles;
        transform.localScale = m_defaultScale;
    }
}
