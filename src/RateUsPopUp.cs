/*
 * Shows a rate-the-app popup with an animated entrance and two ways to close. The rate button
 * opens the rating flow and records that it was used, but it leaves the popup open. One close path
 * spawns RateUsPopUp2, and the other dispatches MAP_WINDOW_CLOSE.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RateUsPopUp : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public Action OnClose;

    private void Start()
    {
        Messenger.DispatchEvent("EVENT_POPUP");
        mask.color = new Color(0, 0, 0, 0);
        // The authored scale is kept so the pop-in returns to it rather than to one.
        Vector3 scale = container.localScale;
        container.localScale = Vector3.zero;
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(scale, 1.0f).SetEase(Ease.OutBack).SetDelay(0.1f);
    }

    public void OnClickRateUs()
    {
        // The component stays enabled here, so rating can be pressed again.
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            PluginManager.Instance.internalSDk.rateUs();
            UnlockManager.instance.SaveRateused();
            PlayerPrefs.SetInt("rateUsOk", 1);
        }
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                // Destroy takes effect at the end of the frame, so the rest of this callback still
                // runs. The new popup's OnClose is left unset.
                Destroy(gameObject);
                RateUsPopUp2 go = GameObject.Instantiate(Resources.Load<RateUsPopUp2>("RateUsPopUp2"));
                go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                if (OnClose != null)
                {
                    OnClose();
                }
            });
        }
    }

    public void OnClickClose2()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");

            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(gameObject);
                if (OnClose != null)
                {
                    OnClose();
                }
                // Unlike OnClickClose, this path tells listeners that the window closed.
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            });
        }
    }
}
