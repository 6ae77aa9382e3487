/*
 * Base class for UI panels that wires click handlers onto transforms. Awake caches the object and
 * transform, and OnEnable/OnDisable call the overridable addListener/removeListener. Subclasses
 * therefore attach their handlers each time the panel is shown and detach them when it is hidden.
 * Clicks go through a UIButtonDown component with an optional UITouchScale press effect, while
 * onTransAction adds raw EventTrigger entries.
 */
using System;
using System.Collections.Generic;
using BubbleMerge;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	protected GameObject _gameObject;

	protected Transform _transform;

	//最小音效播放间隔
	protected const int SOUND_INTERVAL = 3;
	//音效总数
	protected const int SOUND_COUNT = 10;

	/// <summary>
	/// Counts clicks within the current sound cycle; CheckPlaySound keeps it in the range 0 to
	/// SOUND_INTERVAL-1.
	/// </summary>
	protected int _clickTimes;

	protected void AddButtonClick(Button button, Action e, string soundPath = "")
	{
		if (button == null)
		{
			return;
		}
		// Forwards with needUITouchScale left at true, so clicks added through a Button always get
		// the press-scale effect.
		AddButtonClick(button.transform, e, soundPath);
	}

	protected void AddButtonClick(Transform trans, Action e, string soundPath = "", bool needUITouchScale = true)
	{
		if (trans == null)
		{
			return;
		}
		UIButtonDown uibuttonDown = trans.GetComponent<UIButtonDown>();
		if (uibuttonDown == null)
		{
			uibuttonDown = trans.gameObject.AddComponent<UIButtonDown>();
		}
		// The two checks together make sure a UITouchScale exists and is enabled, which also
		// re-enables one that removeButtonClick switched off.
		if (needUITouchScale)
		{
			if (trans.GetComponent<UITouchScale>() == null)
			{
				trans.gameObject.AddComponent<UITouchScale>();
			}
		}
		if (needUITouchScale)
		{
			if (trans.GetComponent<UITouchScale>() != null)
			{
				trans.GetComponent<UITouchScale>().enabled = true;
			}
		}
		uibuttonDown.AddListener(e, soundPath);
	}

	protected void removeButtonClick(Button button, Action e)
	{
		if (button == null)
		{
			return;
		}
		removeButtonClick(button.transform, e);
	}

	protected void removeButtonClick(Transform trans, Action e)
	{
		if (trans == null)
		{
			return;
		}
		UIButtonDown component = trans.GetComponent<UIButtonDown>();
		if (component == null)
		{
			return;
		}
		// The press effect is disabled rather than removed, so a later AddButtonClick can turn it
		// back on.
		if (trans.GetComponent<UITouchScale>() != null)
		{
			trans.gameObject.GetComponent<UITouchScale>().enabled = false;
		}
		component.RemoveListener(e);
	}

	protected void removeButtonAllClick(Button button)
	{
		if (button == null)
		{
			return;
		}
		removeButtonAllClick(button.transform);
	}

	protected void removeButtonAllClick(Transform trans)
	{
		if (trans == null)
		{
			return;
		}
		UIButtonDown component = trans.GetComponent<UIButtonDown>();
		if (component == null)
		{
			return;
		}
		// Unlike removeButtonClick, this leaves any UITouchScale enabled.
		component.RemoveAllListener();
	}

	protected void onTransAction(Transform btn, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType type)
	{
		if (btn == null)
		{
			return;
		}
		EventTrigger eventTrigger = btn.GetComponent<EventTrigger>();
		if (eventTrigger == null)
		{
			eventTrigger = btn.gameObject.AddComponent<EventTrigger>();
		}
		if (eventTrigger.triggers == null)
		{
			eventTrigger.triggers = new List<EventTrigger.Entry>();
		}
		// Each call appends a new entry even when one for the same event type already exists, so
		// repeated calls register the handler repeatedly.
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener(action);
		eventTrigger.triggers.Add(entry);
	}

	protected void removeTransAction(Transform btn)
	{
		if (btn == null)
		{
			return;
		}
		EventTrigger component = btn.GetComponent<EventTrigger>();
		if (component != null)
		{
			// Clears entries of every event type, not only the ones added by onTransAction.
			component.triggers.Clear();
		}
	}

	protected virtual void Awake()
	{
		this._gameObject = base.gameObject;
		this._transform = base.transform;
	}

	protected virtual void OnEnable()
	{
		this.addListener();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDisable()
	{
		this.removeListener();
	}

	protected virtual void addListener()
	{
	}

	protected virtual void removeListener()
	{
	}

	protected virtual void CheckPlaySound()
	{
		// A sound plays on the first click of each cycle. With SOUND_INTERVAL 3 the counter goes
		// 0, 1, 2 and then wraps to 0, so clicks 1, 4, 7 and so on play a clip.
		if (this._clickTimes == 0)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("common/");
			// Random.Range with int arguments excludes the upper bound, so the clip number is 1 to
			// 10.
			int num = UnityEngine.Random.Range(1, 11);
			sb.Append(num);
			SoundManager.PlayOneShot(sb.ToString(), 0f, false, 0f);
		}
		this._clickTimes++;
		this._clickTimes = (this._clickTimes == SOUND_INTERVAL) ? 0 : this._clickTimes;
	}
}
