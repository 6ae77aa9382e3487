/*
 * Manages the home screen's four buttons: hides them off-screen on Awake, slides them back on
 * ShowOtherButtons, and handles shop, sound, privacy and rate-us clicks. The sound toggle keeps
 * its state in PlayerPrefs and sets the global listener volume.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour 
{
	public RectTransform btnShop;
	public RectTransform btnSound;
	public RectTransform btnPrivacy;
	public RectTransform btnRateus;

	private Vector2 m_shopPos;
	private Vector2 m_soundPos;
	private Vector2 m_privacyPos;
	private Vector2 m_rateUsPos;

	void Awake()
	{
		// The saved resting positions are the tween targets for ShowOtherButtons, so they must be
		// read before the offsets below.
		m_shopPos = btnShop.anchoredPosition;
		m_soundPos = btnSound.anchoredPosition;
		m_privacyPos = btnPrivacy.anchoredPosition;
		m_rateUsPos = btnRateus.anchoredPosition;
		
		btnSound.anchoredPosition = btnSound.anchoredPosition + Vector2.up * 200f;
		btnPrivacy.anchoredPosition = btnPrivacy.anchoredPosition + Vector2.up * 200f;
		btnShop.anchoredPosition = btnShop.anchoredPosition + Vector2.left * 200f;
		// The rate-us button starts from the shop button's already shifted position.
		btnRateus.anchoredPosition = btnShop.anchoredPosition;

		int audio = PlayerPrefs.GetInt("audio",1);
		// Toggle on means muted: a stored audio of 0 turns it on, and the default of 1 leaves it
		// off.
		btnSound.GetComponent<Toggle>().isOn = audio == 0;
		btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
	}

	public void ShowOtherButtons()
	{
		btnPrivacy.DOAnchorPos(m_privacyPos,0.5f);
		btnSound.DOAnchorPos(m_soundPos,0.5f);
		btnShop.DOAnchorPos(m_shopPos,0.5f).SetEase(Ease.OutBack);
		btnRateus.DOAnchorPos(m_rateUsPos,0.5f).SetEase(Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect("Tools/fly", 1, 0);
	}

	public void OnClickShop()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);
		// The popup is parented to the object tagged Canvas and reset to unit scale and zero local
		// position, so it appears at the canvas origin.
		Transform shop = Instantiate(Resources.Load<Transform>("IapPopUp"));
		shop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		shop.localScale = Vector3.one;
		shop.localPosition = Vector3.zero;
	}

	private void OnAudioChange(bool flag)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);

		btnSound.GetComponent<Toggle>().isOn = flag;

		PlayerPrefs.SetInt("audio", flag ? 0 : 1);
		AudioListener.volume = flag ? 0 : 1;
		PlayerPrefs.Save();
	}

	public void ShowPrivacy()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);
		Application.OpenURL("https://www.game-studio.example/privacy-policy");
	}

	public void ShowRateus()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);
		RateUsPopUp popUp = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		popUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		popUp.transform.localScale = Vector3.one;
		popUp.transform.localPosition = Vector3.zero;
	}
}
