using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a world-space sprite with the mouse or a touch (hit test on its own Collider2D); the
/// sprite tools listen to its events.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public bool canDrag = true;
    /// <summary>
    /// The moved transform; its own transform unless set.
    /// </summary>
    public Transform dragTarget;
    /// <summary>
    /// The hot spot that paints and hovers; callers fall back to dragTarget when it is null.
    /// </summary>
    public Transform triggerPos;
    /// <summary>
    /// When set, letting go tweens dragTarget back to where the drag began.
    /// </summary>
    public bool backOnEndDrag = true;

    [Header("Hover")]
    public bool sendHoverEvent;
    public string onHoverMethodName;
    public string onHoverOutMethodName;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    public bool isDragging { get; private set; }

    private const float BackTime = 0.3f;

    private Vector3 m_grabOffset;
    private Vector3 m_homePos;
    private Tween m_backTween;
    private bool m_isHovering;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
    }

    void Start()
    {
        m_homePos = dragTarget.localPosition;
    }

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 screenPos;
        bool isDown, isHeld;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            screenPos = touch.position;
            isDown = touch.phase == TouchPhase.Began;
            isHeld = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
        }
        else
        {
            screenPos = Input.mousePosition;
            isDown = Input.GetMouseButtonDown(0);
            isHeld = Input.GetMouseButton(0);
        }
        Vector3 worldPos = cam.ScreenToWorldPoint(screenPos);

        if (!isDragging)
        {
            Collider2D col = GetComponent<Collider2D>();
            if (isDown && canDrag && col && col.enabled && col.OverlapPoint(worldPos))
            {
                BeginDrag(worldPos);
            }
            return;
        }
        // A tool that turns canDrag off mid-drag has already sent itself back if it wants to.
        if (!isHeld || !canDrag)
        {
            EndDrag(canDrag && backOnEndDrag);
            return;
        }
        Vector3 pos = worldPos + m_grabOffset;
        pos.z = dragTarget.position.z;
        dragTarget.position = pos;
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
        if (sendHoverEvent)
        {
            SendHover();
        }
    }

    private void BeginDrag(Vector3 worldPos)
    {
        // A drag that catches the tool on its way back keeps the old home.
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        else
        {
            m_homePos = dragTarget.localPosition;
        }
        m_grabOffset = dragTarget.position - worldPos;
        isDragging = true;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    private void EndDrag(bool back)
    {
        isDragging = false;
        m_isHovering = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        if (back)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Sends onHoverMethodName with the colliders under the hot spot (other than its own), and
    /// onHoverOutMethodName once when there are none any more.
    /// </summary>
    private void SendHover()
    {
        Transform hotSpot = triggerPos ? triggerPos : dragTarget;
        List<Collider2D> hovered = new List<Collider2D>(Physics2D.OverlapPointAll(hotSpot.position));
        hovered.RemoveAll(c => c.gameObject == gameObject || c.transform == dragTarget);
        if (hovered.Count > 0)
        {
            m_isHovering = true;
            if (!string.IsNullOrEmpty(onHoverMethodName))
            {
                SendMessage(onHoverMethodName, hovered.ToArray(), SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (m_isHovering)
        {
            m_isHovering = false;
            if (!string.IsNullOrEmpty(onHoverOutMethodName))
            {
                SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Tweens dragTarget back to where the last drag began, then raises OnTweenBackAction.
    /// </summary>
    public void BackPosition()
    {
        if (m_backTween != null)
        {
            m_backTween.Kill();
        }
        m_backTween = dragTarget.DOLocalMove(m_homePos, BackTime).OnComplete(() =>
        {
            m_backTween = null;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }
}
