/*
 * Shows a yes/no confirmation with optional message text, created from the "ConfirmPopUp" prefab
 * under the root object named Canvas; CreateAlert returns null if the prefab is missing. Show sets
 * the text, broadcasts EVENT_POPUP, tweens the mask and panel in and subscribes the callback.
 * Answer buttons record the result and close. Closing plays a sound, shrinks and fades out, then
 * invokes the callback once, clears it, destroys the popup and dispatches MAP_WINDOW_CLOSE.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ConfirmPopUpController : MonoBehaviour {
	public static ConfirmPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text txtInfo;
	bool m_result;
	
	public event Action<bool> OnCallBack;

	void Awake ()
	{
		// Any popup's OnDestroy sets this back to null.
		instance = this;
		Color c = mask.color;
		c.a = 0;
		mask.color = c;
		container.localScale = Vector3.zero;
	}
	public void Show(string info,Action<bool> callBack)
	{
		// A null or empty info leaves the prefab's text in place.
		if (!string.IsNullOrEmpty (info))
			txtInfo.text = info;

		Messenger.DispatchEvent ("EVENT_POPUP");
		container.localScale = Vector3.zero;
		OnCallBack += callBack;
		mask.DOFade (0.5f, 0.25f);
		container.DOScale (Vector3.one, 0.7f).SetDelay (0.1f).SetEase(Ease.OutBack);
	}
	
	public void OnClickYES()
	{
		// Close disables the component, so repeated clicks cannot record a second answer.
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect ("UI/button36");
		m_result = true;
		Close ();
	}
	
	public void OnClickNO()
	{
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect ("UI/button_pop up close");
		m_result = false;
		Close ();
	}
	
	void Close ()
	{
		enabled = false;
		AudioManager.Instance.PlaySoundEffect ("UI/Lock On Button");
		container.DOScale (0, 0.5f).SetEase (Ease.InBack);
		mask.DOFade (0, 0.3f).SetDelay (0.3f).OnComplete(() =>
		{
			if(OnCallBack != null)
			{
				OnCallBack(m_result);
			}
			OnCallBack = null;

		
			// Unity defers Destroy to the end of the frame, so the dispatch after it still runs.
			Destroy(gameObject);
			Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
		});
	}
	public static ConfirmPopUpController CreateAlert()
	{

		RectTransform prefab = Resources.Load<RectTransform> ("ConfirmPopUp");
		if (prefab)
		{
			RectTransform rect = UnityEngine.Object.Instantiate (prefab);
			rect.SetParent (GameObject.Find ("/Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<ConfirmPopUpController> ();
		}
		return null;
	}
	void OnDestroy ()
	{
		instance = null;
	}
}
