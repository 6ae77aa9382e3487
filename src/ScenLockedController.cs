/*
 * Dims the screen and shows a pulsing lock button over a locked scene item, opens the unlock
 * popup, and tears itself down once unlocking happens. Start runs the intro and only at its end
 * enables the button and listens for the unlock event. Remove, reached from that event or from the
 * popup callback, animates out, fires removed and destroys the object.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 场景地砖等锁定解锁界面
/// </summary>
public class ScenLockedController : MonoBehaviour {
    public static ScenLockedController Instance;
    /// <summary>
    /// Looping pulse on the lock button; it is non-null only between the end of the intro and
    /// Remove, which OnClickLock uses as its gate.
    /// </summary>
    Tween m_yoyoTween;
    /// <summary>
    /// 遮罩，可点击区域以遮罩为准
    /// </summary>
    public Image mask;
    public Transform lockBtn;
    [HideInInspector]
    public string unlockId;
    /// <summary>
    /// 当锁定栏被移除时执行
    /// </summary>
    public Action removed;
    Vector3 m_LockSc;

    IEnumerator Start() {
        Instance = this;
        // Keeps the authored scale so the button can grow from zero back to it and pulse around
        // it.
        m_LockSc = lockBtn.localScale;
        mask.color = new Color(0, 0, 0, 0);
        lockBtn.localScale = Vector3.zero;
        lockBtn.GetComponent<Button>().enabled = false;
        yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
        yield return lockBtn.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        // Loops forever, growing to 110% and back each second, until Remove kills it.
        m_yoyoTween = lockBtn.transform.DOScale(m_LockSc * 1.1f, 1).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);
        ShowVideoAlert();
        lockBtn.GetComponent<Button>().enabled = true;
        Messenger.AddListener("EVENT_UNLOCK_DRESSUP", Remove);
    }

    void ShowVideoAlert() {
        string prefabUrl = "MiniIapPopup";
        Transform go = Instantiate(Resources.Load<Transform>(prefabUrl));
        go.SetParent(transform.parent);
        go.localScale = Vector3.one;
        go.localPosition = Vector3.zero;
        IapPopUp iapPopUp = go.GetComponent<IapPopUp>();
        iapPopUp.shopType = IapPopUp.IapShopType.Full_DressUp;
        iapPopUp.SetVideoUnlockCallback(unlockId, OnUnlock);
    }

    void OnUnlock() {
        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        Remove();
    }

    public void OnClickLock() {
        if (enabled && m_yoyoTween != null) {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            ShowVideoAlert();
        }
    }

    public void Remove() {
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        Messenger.RemoveListener("EVENT_UNLOCK_DRESSUP", Remove);
        enabled = false;
        m_yoyoTween.Kill(false);
        m_yoyoTween = null;
        lockBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
        // removed runs and the object is destroyed only after this fade, about 0.55 s after Remove
        // starts.
        mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() => {
            if (removed != null) {
                removed();
            }
            Destroy(gameObject);
            Instance = null;
        });
    }
}
