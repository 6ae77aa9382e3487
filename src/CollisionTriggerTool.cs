/*
 * Turns a dragged tool into a hover trigger. A set of 2D colliders stays disabled except while the
 * tool is being dragged. Each hover callback from the drag that touches one of them raises
 * onHoverCollisionsEvt and records the matched collider. With sendHoverEvtOnce, the event fires at
 * most once per drag, because OnDragToolBegin resets the send counter.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class CollisionTriggerTool : BaseTool
{
    [Header("Collision Trigger Tool")]
    public bool sendHoverEvtOnce;
    public Collider2D[] colliders;
    public Transform collidersContainer;
    public ParticleSystem dragingParticle;

    public Collider2D currentCollider { get { return m_currentCollider; } }
    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();
    public UnityEvent onHoverCollisionsEvt { get { return m_onHoverCollisions; } }

    protected int m_sendCount;
    private Collider2D m_currentCollider;

    protected override void Start()
    {
        base.Start();

        // The drag component is given the method name OnToolHover as a string, so renaming that
        // method means changing this string too.
        if (m_drag)
        {
            m_drag.sendHoverEvent = true;
            m_drag.onHoverMethodName = "OnToolHover";
        }

        // init colliders
        if (collidersContainer != null)
        {
            // A container replaces any colliders assigned in the inspector with the active
            // Collider2D components on it and its children.
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }

        if (colliders != null)
        {
            foreach (var itemCollider in colliders)
            {
                if (itemCollider)
                {
                    // Colliders start disabled so hovering before a drag cannot match them.
                    itemCollider.enabled = false;
                }
            }
        }
    }

    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        if (sendHoverEvtOnce && m_sendCount > 0)
        {
            return;
        }
        if (colliders != null && colliders.Length > 0)
        {
            // Only the first match, in hoverObjs order, becomes currentCollider. Later matches in
            // the same call change nothing, and the event fires once per call however many
            // colliders match.
            bool isSameCollider = false;
            foreach (var col in hoverObjs)
            {
                foreach (var itemCollider in colliders)
                {
                    if (col == itemCollider)
                    {
                        if (!isSameCollider)
                        {
                            m_currentCollider = col;
                        }
                        isSameCollider = true;
                    }
                }
            }

            if (isSameCollider)
            {
                m_sendCount++;
                m_onHoverCollisions.Invoke();
            }
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (colliders != null && colliders.Length > 0)
        {
            if (colliders != null)
            {
                foreach (var itemCollider in colliders)
                {
                    if (itemCollider)
                    {
                        itemCollider.enabled = true;
                    }
                }
            }
        }

        if (dragingParticle)
        {
            dragingParticle.Play();
        }

        m_OnToolStart.Invoke();
        // Resetting after the start event lets the first hover of this drag fire again in once
        // mode.
        m_sendCount = 0;
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        if (colliders != null && colliders.Length > 0)
        {
            if (colliders != null)
            {
                foreach (var itemCollider in colliders)
                {
                    if (itemCollider)
                    {
                        itemCollider.enabled = false;
                    }
                }
            }
        }

        if (dragingParticle)
        {
            dragingParticle.Stop();
        }

        m_OnToolEnd.Invoke();
    }

    public override void ResetStatus()
    {
        if (!keepStatus)
        {
            foreach (var itemCollider in colliders)
            {
                if (itemCollider)
                {
                    itemCollider.enabled = false;
                }
            }
        }

        m_sendCount = 0;
    }

    public override void InitStatus()
    {

    }
}
