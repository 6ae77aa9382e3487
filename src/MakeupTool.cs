using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The makeup brush of the makeup page: dragging it paints sourceTex into painterCanvas (and
/// sourceTex2 into painterCanvas2).
/// </summary>
public class MakeupTool : BaseTool
{
    [Header("Makeup Tool")]
    public RenderTexturePainter painterCanvas;
    /// <summary>
    /// A second layer painted with the same strokes (the back hair), or null.
    /// </summary>
    public RenderTexturePainter painterCanvas2;
    public Texture2D sourceTex;
    /// <summary>
    /// The texture of painterCanvas2; sourceTex is used when it is not set.
    /// </summary>
    public Texture2D sourceTex2;

    private Tween m_jumpTween;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        var targetPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPos.position);
        Paint(painterCanvas, sourceTex, screenPos);
        Paint(painterCanvas2, sourceTex2 ? sourceTex2 : sourceTex, screenPos);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (painterCanvas)
        {
            painterCanvas.EndDraw();
        }
        if (painterCanvas2)
        {
            painterCanvas2.EndDraw();
        }
        m_OnToolEnd.Invoke();
    }

    // The chosen texture is what the stroke copies; the painter keeps its own source, the base a reset restores.
    private static void Paint(RenderTexturePainter painter, Texture2D tex, Vector3 screenPos)
    {
        if (!painter)
        {
            return;
        }
        Texture own = painter.sourceTexture;
        if (tex)
        {
            painter.sourceTexture = tex;
        }
        painter.Drawing(screenPos);
        painter.sourceTexture = own;
    }

    /// <summary>
    /// A short hop, played when the tool already on screen is chosen again.
    /// </summary>
    public void PlayJumpAnim()
    {
        if (m_jumpTween != null)
        {
            m_jumpTween.Kill(true);
        }
        m_jumpTween = transform.DOLocalMoveY(transform.localPosition.y + 30f, 0.15f).SetLoops(2, LoopType.Yoyo);
    }

    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }
}
