/*
 * Keeps a dragged sprite on the straight segment between two endpoint transforms. It corrects the
 * target's position each time the SpriteDrag on the same object raises its drag event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 传入线段两端的位置，指定范围内拖动物体
/// </summary>
public class SpriteDragLine : MonoBehaviour
{

    private SpriteDrag m_Drag;

    //轨道起点
    public Transform dragStartPos;
    //轨道终点
    public Transform dragEndPos;

    //轨道起点记录
    private Vector3 m_StartPos;
    //轨道终点记录
    private Vector3 m_EndPos;

    // Use this for initialization
    IEnumerator Start()
    {
        m_Drag = this.GetComponent<SpriteDrag>();
        m_Drag.OnDragAction += OnDragAction;
        // The endpoint positions are recorded once, after the first frame ends, so moving the
        // endpoint transforms later does not move the track.
        yield return new WaitForEndOfFrame();
        m_StartPos = dragStartPos.position;
        m_EndPos = dragEndPos.position;
    }

    void OnDragAction(SpriteDrag obj)
    {
        if (dragStartPos && dragEndPos)
        {
            Vector3 v = m_Drag.dragTarget.position;
            // The axis with the larger extent drives the projection: that coordinate is clamped
            // between the endpoints and the other is interpolated. For start (0,0) and end (2,4),
            // y drives; a target at y 5 clamps to 4 and gets x 2, and a target at y 2 gets x 1.
            if (Mathf.Abs(m_StartPos.y - m_EndPos.y) > Mathf.Abs(m_StartPos.x - m_EndPos.x))
            {
                Vector3 vs = m_StartPos.y < m_EndPos.y ? m_StartPos : m_EndPos;
                Vector3 ve = m_StartPos.y > m_EndPos.y ? m_StartPos : m_EndPos;
                float y = Mathf.Clamp(m_Drag.dragTarget.position.y, vs.y, ve.y);
                if (ve.y - vs.y != 0)
                {
                    v.x = (ve.x - vs.x) * (y - vs.y) / (ve.y - vs.y) + vs.x;
                }
                v.y = y;
                m_Drag.dragTarget.position = v;
            }
            else
            {
                Vector3 vs = m_StartPos.x < m_EndPos.x ? m_StartPos : m_EndPos;
                Vector3 ve = m_StartPos.x > m_EndPos.x ? m_StartPos : m_EndPos;
                float x = Mathf.Clamp(m_Drag.dragTarget.position.x, vs.x, ve.x);
                if (ve.x - vs.x != 0)
                {
                    v.y = (ve.y - vs.y) * (x - vs.x) / (ve.x - vs.x) + vs.y;
                }
                v.x = x;
                m_Drag.dragTarget.position = v;
            }
        }
    }

}
