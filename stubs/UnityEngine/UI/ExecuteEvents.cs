// Stand-in for the Unity UI package's API (UnityEngine.EventSystems.ExecuteEvents, EventTrigger): delivers events to the enabled handlers on an active object.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().ToString(), typeof(T)));
            }
            return result;
        }

        /// <summary>
        /// This stub provides only the down, click, begin-drag, drag and end-drag functions. Unity
        /// also has enter, exit, up, select, scroll and other functions.
        /// </summary>
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

        // Every component of an active object that implements T, if it is not a disabled Behaviour.
        private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
        {
            List<T> results = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return results;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T handler && (b == null || (b.enabled && b.gameObject.activeInHierarchy)))
                {
                    results.Add(handler);
                }
            }
            return results;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = GetEventList<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }

    /// <summary>
    /// The five members keep Unity's numeric values, but Unity also defines PointerEnter,
    /// PointerUp, Drop, Select, Submit and more. An entry with any other number never fires here.
    /// </summary>
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerClick = 4,
        Drag = 5,
        BeginDrag = 13,
        EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField]
        private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null)
                {
                    m_Delegates = new List<Entry>();
                }
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag, eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.EndDrag, eventData);
        }
    }
}
