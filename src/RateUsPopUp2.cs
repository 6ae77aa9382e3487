/*
 * A second rate-the-app popup with the same entrance and rating behaviour as RateUsPopUp. Its
 * single close path calls OnClose and then dispatches MAP_WINDOW_CLOSE.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RateUsPopUp2 : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public Action OnClose;

    private void Start()
    {
        Messenger.DispatchEvent("EVENT_POPUP");
        mask.color = new Color(0, 0, 0, 0);
        Vector3 scale = container.localScale;
        container.localScale = Vector3.zero;
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(scale, 1.0f).SetEase(Ease.OutBack).SetDelay(0.1f);
    }

    public void OnClickRateUs()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            PluginManager.Instance.internalSDk.rateUs();
            UnlockManager.instance.SaveRateused();
            // Writes the same key as RateUsPopUp, so either popup marks rating as done.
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
            // The mask fade starts at 0.3 seconds, late in the 0.5 second shrink, and destroys the
            // popup when it ends.
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(gameObject);

                if (OnClose != null)
                {
                    OnClose();
                }

                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            });
        }
    }
}
