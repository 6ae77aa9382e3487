/*
 * A drag tool that clears foam around its trigger point from every listed FoamTool on each drag
 * update. It plays a shower particle from the start of the drag until the drag's closing tween
 * finishes.
 */
using Game.Manager;
using Game.Tool;
using UnityEngine;
using UnityEngine.EventSystems;

public class FoamCleanTool : BaseTool
{
    [Space]
    [Header("Foam Clean Tool")]
    public ParticleSystem showerParticle;
    public FoamTool[] foamTools;

    /// <summary>
    /// Radius passed to RemoveFoam around the trigger's world position.
    /// </summary>
    public float clearRadius = .2f;

    #region Implementation of BaseTool

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (showerParticle)
        {
            showerParticle.Play();
        }

        // Disables the current foam tool as soon as the drag begins, before the start callback
        // fires.
        FoamTool.DisableCurrentFoamTool();
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        for (int i = 0; i < foamTools.Length; i++)
        {
            // Asks every FoamTool to clear foam within clearRadius of the trigger point.
            foamTools[i].RemoveFoam(m_drag.triggerPos.position, clearRadius);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }

    #endregion
}
