using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UGUI element through the EventSystems drag handlers and tweens it home when let go;
/// BaseTool listens to its events.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The moved transform; its own transform unless set.
    /// </summary>
    public Transform dragTarget;
    /// <summary>
    /// The hot spot that paints and hovers; callers fall back to dragTarget when it is null.
    /// </summary>
    public Transform triggerPos;

    [Header("Hover")]
    public bool sendHoverEvent;
    public string onHoverMethodName;

    public event Action<UGUIDrag> OnDragTargetMoveAction;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    /// <summary>
    /// Raised when the target is back home after a drag.
    /// </summary>
    public event Action<UGUIDrag> OnTweenOverAction;

    private const float BackTime = 0.3f;

    private Vector3 m_startPos;
    private Tween m_backTween;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag that catches the target on its way back keeps the old start position.
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        else
        {
            m_startPos = dragTarget.localPosition;
        }
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // An overlay canvas has no camera: its world space is screen pixels.
        Canvas canvas = GetComponentInParent<Canvas>();
        Camera cam = canvas == null || canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.rootCanvas.worldCamera;
        dragTarget.position += ScreenToWorld(eventData.position, cam) - ScreenToWorld(eventData.position - eventData.delta, cam);
        if (OnDragTargetMoveAction != null)
        {
            OnDragTargetMoveAction(this);
        }
        if (sendHoverEvent && !string.IsNullOrEmpty(onHoverMethodName))
        {
            Transform hotSpot = triggerPos ? triggerPos : dragTarget;
            List<Collider2D> hovered = new List<Collider2D>(Physics2D.OverlapPointAll(hotSpot.position));
            hovered.RemoveAll(c => c.gameObject == gameObject || c.transform == dragTarget);
            if (hovered.Count > 0)
            {
                SendMessage(onHoverMethodName, hovered.ToArray(), SendMessageOptions.DontRequireReceiver);
            }
        }
        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        m_backTween = dragTarget.DOLocalMove(m_startPos, BackTime).OnComplete(() =>
        {
            m_backTween = null;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }

    private Vector3 ScreenToWorld(Vector2 screenPos, Camera cam)
    {
        float z = dragTarget.position.z;
        if (cam == null)
        {
            return new Vector3(screenPos.x, screenPos.y, z);
        }
        return cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, z - cam.transform.position.z));
    }
}
