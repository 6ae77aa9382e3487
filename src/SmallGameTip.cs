/*
 * Runs a modal tip popup. CreateAlert instantiates the prefab under the Canvas-tagged object,
 * Awake hides it, and Show animates it in and queues a callback. OnClickClose then animates it
 * out, runs the queued callbacks and destroys it. The static instance points at the most recently
 * awakened popup and is cleared on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 小游戏内置提示弹窗
/// </summary>
public class SmallGameTip : MonoBehaviour {
    public static SmallGameTip instance;
    public Image mask;
    public RectTransform container;

    void Awake() {
        instance = this;
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    public void Show(string tip,  Action callBack) {
        Messenger.DispatchEvent("EVENT_POPUP");
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(.1f);
        // Callbacks accumulate with +=, so each Show call adds one more handler that runs on
        // close.
        OnCallBack += callBack;
    }

    /// <summary>
    /// 显示弹窗
    /// </summary>
    /// <param name="tip"></param>
    /// <param name="fontSize"></param>
    /// <param name="callBack"></param>
    public void Show(string tip, int fontSize,  Action callBack) {
        Messenger.DispatchEvent("EVENT_POPUP");
        mask.DOFade(0.5f, 0.25f);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(.1f);
        OnCallBack += callBack;
    }

    public event Action OnCallBack;
    public void OnClickClose() {
        // Close sets enabled to false, so repeated clicks during the closing animation are
        // ignored.
        if (enabled) {
            AudioManager.Instance.PlaySoundEffect("UI/button_pop up close");
            Close();
        }
    }

    void Close() {
        enabled = false;
        container.DOScale(0, 0.5f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() => {
            if (OnCallBack != null) {
                OnCallBack();
            }
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// 创建prefab弹窗
    /// </summary>
    public static SmallGameTip CreateAlert() {
        RectTransform res = Resources.Load<RectTransform>("GameTipAlertPopByPic");
        if (res) {
            RectTransform go = Instantiate(res);
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<SmallGameTip>();
        }
        // Returns null when the prefab cannot be loaded, so callers must check before calling
        // Show.
        return null;
    }

    void OnDestroy() {
        instance = null;
    }
}
