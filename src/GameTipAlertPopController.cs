/*
 * Shows a one-button tip popup built from the "GameTipAlertPop" prefab under the Canvas-tagged
 * object. Either Show overload sets the tip text, broadcasts EVENT_POPUP, fades and scales in, and
 * adds the callback. The close button plays a sound and starts Close. Close disables further
 * clicks, animates out, and after the fade invokes the parameterless callback and destroys the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class GameTipAlertPopController : MonoBehaviour {
	public static GameTipAlertPopController instance;
	public Image mask;
	public RectTransform container;
	public Text word;

	public event Action OnCallBack;
	
	void Awake ()
	{
		instance = this;
		Color c = mask.color;
		c.a = 0;
		mask.color = c;
		container.localScale = Vector3.zero;
	}
	public void Show(string tip, Action callBack){
		Messenger.DispatchEvent ("EVENT_POPUP");
		word.text = tip;
		mask.DOFade(0.5f,0.25f);
		container.DOScale (Vector3.one, 0.7f).SetDelay (0.1f).SetEase(Ease.OutBack);
		OnCallBack += callBack;
	}

	/// <summary>
	/// This overload sets the font size before the text; the other overload keeps the prefab's font
	/// size.
	/// </summary>
	public void Show(string tip,int fontSize, Action callBack){
		Messenger.DispatchEvent ("EVENT_POPUP");
		word.fontSize = fontSize;
		word.text = tip;
		mask.DOFade(0.5f,0.25f);
		container.DOScale (Vector3.one, 0.7f).SetDelay (0.1f).SetEase(Ease.OutBack);
		OnCallBack += callBack;
	}

	
	public void OnClickClose()
	{
		// Close sets enabled to false, so later clicks return here.
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect ("UI/button_pop up close");
		Close ();
	}

	void Close ()
	{
		enabled = false;
		container.DOScale (0, 0.5f).SetEase (Ease.InBack);
		// The callback fires when the fade ends at 0.6s; OnCallBack is not cleared, but the object
		// is destroyed right after.
		mask.DOFade (0, 0.3f).SetDelay (0.3f).OnComplete (() => {
			if(OnCallBack != null)
				OnCallBack();
			Destroy(gameObject);
		});
	}

	public static GameTipAlertPopController CreateAlert()
	{

		RectTransform prefab = Resources.Load<RectTransform> ("GameTipAlertPop");
		if (prefab)
		{
			RectTransform rect = UnityEngine.Object.Instantiate (prefab);
			rect.SetParent (GameObject.FindGameObjectWithTag("Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<GameTipAlertPopController> ();
		}
		return null;
	}
	void OnDestroy ()
	{
		instance = null;
	}
}
