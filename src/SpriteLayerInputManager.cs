using UnityEngine;

/// <summary>
/// Turns a tap on a world-space sprite into an OnClick(TouchEvent) message to this page's object,
/// with the tapped object; a tap on the UI above it is not one.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pointerOnObject;
    }

    private GameObject m_downObject;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_downObject = PointerObject();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            GameObject obj = PointerObject();
            // A tap ends on the sprite it began on.
            if (obj != null && obj == m_downObject)
            {
                SendMessage("OnClick", new TouchEvent { pointerOnObject = obj }, SendMessageOptions.DontRequireReceiver);
            }
            m_downObject = null;
        }
    }

    private GameObject PointerObject()
    {
        Camera cam = Camera.main;
        if (cam == null || InputUtil.CheckMouseOnUI())
        {
            return null;
        }
        Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
        return hit != null ? hit.gameObject : null;
    }
}
