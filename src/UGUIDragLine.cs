/*
 * Keeps a UGUIDrag target on the straight segment between dragStartPos and dragEndPos each time
 * the target moves. It picks the axis along which the two ends lie further apart and clamps the
 * target's coordinate on that axis to the segment's range. It then sets the other coordinate by
 * linear interpolation between the ends, and the target's z is kept. Without both end transforms,
 * the target moves freely.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class UGUIDragLine:MonoBehaviour
{
    private UGUIDrag m_Drag;
    public Transform dragStartPos;
    public Transform dragEndPos;
    void Start()
    {
        m_Drag = GetComponent<UGUIDrag>();
        
        m_Drag.OnDragTargetMoveAction += OnDragAction;
    }

    private void OnDragAction(UGUIDrag obj)
    {
        if (dragStartPos && dragEndPos)
        {
            var dragTargetpos = m_Drag.dragTarget.position;
            
            // Steep segments are driven by y and the rest by x, with equal spans using x, so the
            // division below always uses the longer span.
            if (Mathf.Abs(dragStartPos.position.y - dragEndPos.position.y) >
                Mathf.Abs(dragStartPos.position.x - dragEndPos.position.x))
            {
                var minPointTransform = dragStartPos.position.y < dragEndPos.position.y
                    ? dragStartPos
                    : dragEndPos;   
                var maxPointTransform = dragStartPos.position.y > dragEndPos.position.y
                    ? dragStartPos
                    : dragEndPos;   
                // With ends at (0,0) and (2,10), a target at y 5 stays at y 5 and gets x = 2 × 5 /
                // 10 = 1; a target at y 12 is clamped to y 10 and gets x 2.
                var clampedY = Mathf.Clamp(m_Drag.dragTarget.position.y, minPointTransform.position.y, maxPointTransform.position.y);   

                if (maxPointTransform.position.y - minPointTransform.position.y != 0)
                   dragTargetpos.x = (maxPointTransform.position.x - minPointTransform.position.x)*(clampedY- minPointTransform.position.y) / (maxPointTransform.position.y -   
                       minPointTransform.position.y)+ minPointTransform.position.x;     
                dragTargetpos.y = clampedY;
                m_Drag.dragTarget .position = dragTargetpos;
            }
            else
            {
                var minPointTransform = dragStartPos.position.x < dragEndPos.position.x
                    ? dragStartPos
                    : dragEndPos;   
                var maxPointTransform = dragStartPos.position.x > dragEndPos.position.x
                    ? dragStartPos
                    : dragEndPos; 
                var clampedX = Mathf.Clamp(m_Drag.dragTarget.position.x, minPointTransform.position.x, maxPointTransform.position.x);
                // A zero span here means both ends coincide, since any larger y span would have
                // chosen the other branch; the target then keeps its y and takes the ends' x.
                if (maxPointTransform.position.x - minPointTransform.position.x != 0)
                    dragTargetpos.y =(maxPointTransform.position.y - minPointTransform.position.y)*(clampedX- minPointTransform.position.x) / (maxPointTransform.position.x -
                                     minPointTransform.position.x)+ minPointTransform.position.y;   
                
                dragTargetpos.x = clampedX;
                m_Drag.dragTarget .position = dragTargetpos;
            }
        }
    }
}
