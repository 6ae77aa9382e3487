// Stand-in for the Unity UI package's API (UnityEngine.EventSystems UIBehaviour, EventSystem): current system, selection, raycasts against UI graphics.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                if (s_Systems.Remove(value))
                {
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_Selected; }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // This stub only stores the object. Unity's EventSystem also sends deselect and select
            // events to the old and new objects.
            m_Selected = selected;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        // The mouse (pointerId < 0) or the touch with that fingerId over a raycast target.
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // This stub runs a fresh raycast at the current mouse or touch position. Unity asks
            // its current input module, which answers from the pointer data it last processed.
            PointerEventData data = new PointerEventData(this) { pointerId = pointerId };
            if (pointerId < 0)
            {
                Vector3 mouse = Input.mousePosition;
                data.position = new Vector2(mouse.x, mouse.y);
            }
            else
            {
                int i = 0;
                while (i < Input.touchCount && Input.GetTouch(i).fingerId != pointerId)
                {
                    i++;
                }
                if (i == Input.touchCount)
                {
                    return false;
                }
                data.position = Input.GetTouch(i).position;
            }
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(data, hits);
            return hits.Count > 0;
        }

        // Every enabled raycast target on a canvas under eventData.position, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // This stub tests every enabled Graphic on a canvas directly, with no masks or physics
            // objects. Unity collects its hits from the active raycaster components, so a canvas
            // without a GraphicRaycaster gives no hits there.
            raycastResults.Clear();
            Graphic.s_Enabled.RemoveAll(g => g == null);
            foreach (Graphic g in Graphic.s_Enabled.ToArray())
            {
                Canvas canvas = g.raycastTarget && g.IsActive() ? g.canvas : null;
                RectTransform rect = canvas != null ? g.rectTransform : null;
                if (rect == null || !CanvasGroup.Allows(g.transform, true))
                {
                    continue;
                }
                Camera cam = canvas.eventCamera;
                Vector3 world;
                if (RectTransformUtility.RectangleContainsScreenPoint(rect, eventData.position, cam)
                    && RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, cam, out world))
                {
                    raycastResults.Add(new RaycastResult
                    {
                        gameObject = g.gameObject,
                        sortingOrder = canvas.effectiveSortingOrder,
                        worldPosition = world,
                        screenPosition = eventData.position
                    });
                }
            }
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder
                ? b.sortingOrder.CompareTo(a.sortingOrder)
                : DrawOrder(b.gameObject.transform, a.gameObject.transform));
        }

        // > 0 when a is drawn after (on top of) b: later siblings and children draw last.
        private static int DrawOrder(Transform a, Transform b)
        {
            List<int> pa = SiblingPath(a);
            List<int> pb = SiblingPath(b);
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
            {
                if (pa[i] != pb[i])
                {
                    return pa[i].CompareTo(pb[i]);
                }
            }
            return pa.Count.CompareTo(pb.Count);
        }

        private static List<int> SiblingPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }
    }
}
