/*
 * Shows a yes/no popup that asks whether to leave for the map or the home page. CreateAlert clones
 * the "BackMapAlertPop" prefab from Resources under the Canvas-tagged object, or returns null if
 * the prefab is missing. The caller picks the wording with OnChangeWord, then Show fades in the
 * mask, scales in the panel and subscribes the callback. A YES or NO click stores the answer and
 * calls Close, which animates out and, once the fade ends, invokes the callback with that answer,
 * destroys the popup and dispatches CAMERA_END and MAP_WINDOW_CLOSE.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class BackMapAlertPopController : MonoBehaviour {
	public static BackMapAlertPopController instance;
	public Image mask;
	public RectTransform container;
	public GameObject Word1;
	public GameObject Word2;
	bool m_result;
	
	public event Action<bool> OnCallBack;

	void Awake ()
	{
		// Start hidden (transparent mask, zero-scale panel) so the tweens in Show animate from
		// nothing.
		Color c = mask.color;
		c.a = 0;
		mask.color = c;
		container.localScale = Vector3.zero;
	}
	public void Show(Action<bool> callBack)
	{

		Messenger.DispatchEvent ("EVENT_POPUP");
		Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
		if(canvas)
			canvas.SendMessage("OnCameraStart",SendMessageOptions.DontRequireReceiver);

		// The mask reaches 0.5 alpha in 0.25s, while the panel grows from 0.1s to 0.8s with
		// OutBack overshoot.
		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/Lock On Button");
		container.DOScale (Vector3.one, 0.7f).SetDelay (0.1f).SetEase(Ease.OutBack);
		// Using += means calling Show twice stacks both callbacks, and Close invokes both.
		OnCallBack += callBack;
	}

	public void OnClickYES()
	{
		// Close disables this component, so a second click during the exit animation is ignored.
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
		// The fade runs from 0.3s to 0.6s, after the 0.5s scale-out has finished, so the callback
		// fires only once the popup is gone.
		mask.DOFade (0, 0.3f).SetDelay (0.3f).OnComplete(() =>
		                                                 {
			Messenger.DispatchEvent("CAMERA_END");
			if(OnCallBack != null)
				OnCallBack(m_result);
			OnCallBack = null;
			Destroy(gameObject);
			Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
		});
	}
	public static BackMapAlertPopController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform> ("BackMapAlertPop");
		if (prefab)
		{
			RectTransform rect = UnityEngine.Object.Instantiate (prefab);
			rect.SetParent (GameObject.FindGameObjectWithTag("Canvas").transform);
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
			return rect.GetComponent<BackMapAlertPopController> ();
		}
		return null;
	}
	void OnDestroy ()
	{
		instance = null;
	}

	public void OnChangeWord(bool isMap){
		// Passing true shows Word1 (map wording) and false shows Word2; exactly one is active.
		Word1.SetActive(isMap);
		Word2.SetActive(!isMap);
	}
}
