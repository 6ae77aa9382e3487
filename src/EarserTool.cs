/*
 * Erases on one or more RenderTexturePainter canvases while the tool is dragged. On every drag
 * callback it paints at the screen position of the drag's trigger point, or of the drag target
 * when there is none. Drag end closes the stroke on each canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class EarserTool : BaseTool
{
    [Space]
    [Header("Earser Tool")]
    public RenderTexturePainter[] painterCanvas;
    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (dragingParticle)
        {
            dragingParticle.Play();
        }

        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        var targetPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        foreach (var itemPainter in painterCanvas)
        {
            // Canvases that are not yet initialized are skipped both while dragging and at drag
            // end.
            if (itemPainter.isInited)
            {
                itemPainter.Drawing(Camera.main.WorldToScreenPoint(targetPos.position));
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var itemPainter in painterCanvas)
        {
            if (itemPainter.isInited)
            {
                itemPainter.EndDraw();
            }
        }

        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        // The particle stops when the drag's tween is over rather than at drag end, so it keeps
        // playing until then.
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }
}
