/*
 * Shows a yes/no confirmation with optional message text. CreateAlert clones the
 * "ConfirmPopUpByYes" prefab under the root object named Canvas, or returns null if the prefab is
 * missing. Show sets the text, broadcasts EVENT_POPUP, animates in and subscribes the callback.
 * YES or NO records the answer and closes. Unlike ConfirmPopUpController, closing plays no sound
 * and dispatches nothing; it only invokes the callback and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ConfirmPopUpByYesController : MonoBehaviour {
	public static ConfirmPopUpByYesController instance;
	public Image mask;
	public RectTransform container;
	public Text txtInfo;
	bool m_result;
	
	public event Action<bool> OnCallBack;

	void Awake ()
	{
		// Points at the most recently awoken popup; destroying any popup resets it to null.
		instance = this;
		Color c = mask.color;
		c.a = 0;
		mask.color = c;
		container.localScale = Vector3.zero;
	}
	public void Show(string info,Action<bool> callBack)
	{
		// A null or empty info keeps the prefab's own text.
		if (!string.IsNullOrEmpty (info))
			txtInfo.text = info;
		
		Messenger.DispatchEvent ("EVENT_POPUP");
		// Resetting the scale makes each Show start its grow tween from zero.
		container.localScale = Vector3.zero;
		OnCallBack += callBack;
		mask.DOFade (0.5f, 0.25f);
		container.DOScale (Vector3.one, 0.7f).SetDelay (0.1f).SetEase(Ease.OutBack);
	}
	
	public void OnClickYES()
	{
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
		container.DOScale (0, 0.5f).SetEase (Ease.InBack);
		// The callback runs only when the fade ends at 0.6s, after the 0.5s shrink.
		mask.DOFade (0, 0.3f).SetDelay (0.3f).OnComplete(() =>
		                                                 {
			if(OnCallBack != null)
			{
				OnCallBack(m_result);
			}
			OnCallBack = null;
			
			
			Destroy(gameObject);
		});
	}
	public static ConfirmPopUpByYesController CreateAlert()
	{

		RectTransform prefab = Resources.Load<RectTransform> ("ConfirmPopUpByYes");
		if (prefab)
		{
			RectTransform rect = UnityEngine.Object.Instantiate (prefab);
			// "/Canvas" matches only a root-level object named Canvas.
			rect.SetParent (GameObject.Find ("/Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<ConfirmPopUpByYesController> ();
		}
		return null;
	}
	void OnDestroy ()
	{
		instance = null;
	}
}
