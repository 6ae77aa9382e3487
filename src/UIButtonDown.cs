/*
 * Runs callbacks when a pointer presses this UI object, reacting on press rather than on release.
 * Plain Action listeners are kept in a list without duplicates and all run in the order they were
 * added. A single Action<GameObject> listener runs only when that list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonDown : MonoBehaviour, IPointerDownHandler
{
	List<Action> _callBack = new List<Action>();
    private Action<GameObject> _callBack2;
    private string _sound = "UI/button36";
    
    public void AddListener(Action cb, string sound)
    {
        if (!string.IsNullOrEmpty(sound))
        {
            _sound = sound;
        }
        // Contains compares delegates by target and method, so adding the same method of the same
        // object twice is ignored.
        if (!_callBack.Contains(cb))
        {
            _callBack.Add(cb);
        }
    }

    public void AddListener(Action cb)
    {
        if (!_callBack.Contains(cb))
        {
            _callBack.Add(cb);
        }
    }

    public void AddListener(Action<GameObject> cb)
    {
        // Replaces any earlier object listener; RemoveAllListener does not clear it.
        _callBack2 = cb;
    }

    public void RemoveListener(Action cb)
    {
        if (_callBack.Contains(cb))
        {
            _callBack.Remove(cb);
        }
    }
    
    public void RemoveAllListener()
    {
        _callBack.Clear();
    }

    /// <summary>
    /// The GameObject passed is the event's selectedObject when there is one, and otherwise this
    /// button's own object.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_callBack != null && _callBack.Count > 0)
        {
            for (int i = 0; i < _callBack.Count; i++)
            {
                _callBack[i]();
            }
        }
        else
        {
            if (_callBack2 != null)
            {
                if (eventData == null || eventData.selectedObject == null)
                {
                    _callBack2(gameObject);
                }
                else
                {
                    _callBack2(eventData.selectedObject);
                }

            }
        }
    }
}
