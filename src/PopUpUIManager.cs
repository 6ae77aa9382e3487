/*
 * Opens a popup window from a resource prefab and animates it in and out. Show instantiates the
 * prefab and stores a completion callback, Awake fades a mask in and grows the popup, and Close
 * runs the reverse animation, destroys the window and then calls the callback. The CAMERA_START
 * event sent in Show is matched by CAMERA_END once Close finishes. Subclasses override Confirm or
 * Cancel, which by default just close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PopUpUIManager : UIManager
{
    protected Button ConfirmBtn;
    protected Button CancelBtn;
    protected Button CloseBtn;
    protected Transform PopUp;
    protected Image Mask;

    /// <summary>
    /// This is static, so only one callback is held at a time; a second Show before the first popup
    /// closes replaces it.
    /// </summary>
    private static Action _callBack;

    //显示UI
    protected static void Show(string resName, Action cb)
    {
        Messenger.DispatchEvent("CAMERA_START");
        UnityEngine.Object obj = ResourcesLoader.loadResources(resName);
        GameObject window = Instantiate(obj) as GameObject;
        window.transform.GetComponent<Canvas>().worldCamera = Camera.main;
        _callBack = cb;
    }

    protected override void Awake()
    {
        base.Awake();
        Transform mTrans;
        // The three buttons are optional and stay null when absent, whereas the Mask and PopUp
        // children must exist.
        mTrans = _transform.Find("PopUp/Confirm");
        if (mTrans != null) ConfirmBtn = mTrans.GetComponent<Button>();
        mTrans = _transform.Find("PopUp/Cancel");
        if (mTrans != null) CancelBtn = mTrans.GetComponent<Button>();
        mTrans = _transform.Find("PopUp/Close");
        if (mTrans != null) CloseBtn = mTrans.GetComponent<Button>();
        Mask = _transform.Find("Mask").GetComponent<Image>();
        PopUp = _transform.Find("PopUp");
        PopUp.localScale = Vector3.zero;

        Color color = Mask.color;
        color.a = 0;
        Mask.color = color;
        SoundManager.PlayOneShot("UI/Lock On Button", 0);

        Mask.DOFade(0.6f, 0.25f);
        PopUp.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    protected override void addListener()
    {
        AddButtonClick(ConfirmBtn, Confirm, string.Empty);
        AddButtonClick(CancelBtn, Cancel, string.Empty);
        AddButtonClick(CloseBtn, Close, string.Empty);
    }

    protected override void removeListener()
    {
        removeButtonClick(ConfirmBtn, Confirm);
        removeButtonClick(CancelBtn, Cancel);
        removeButtonClick(CloseBtn, Close);
    }

    //确认
    protected virtual void Confirm()
    {
        Close();
    }

    //取消
    protected virtual void Cancel()
    {
        Close();
    }

    protected virtual void Close()
    {
        SoundManager.PlayOneShot("UI/Lock On Button", 0);

        // The order matters: the popup shrinks first, then the mask fades, and only after both
        // finish is the window destroyed and the callback run.
        PopUp.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(() =>
        {
            Mask.DOFade(0, 0.3f).OnComplete(() =>
            {
                Messenger.DispatchEvent("CAMERA_END");
                Destroy(gameObject);

                if (_callBack != null)
                    _callBack();
            });
        });
    }
}
