/*
 * Shows a name-entry popup prefilled with the name stored for the rank entry with Id 10030. On
 * confirm it writes the entered name to that entry and to PlayerPrefs. The component is re-enabled
 * after the opening pop, and closing destroys the popup before it dispatches GO_TO_NEXT.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;


/// <summary>
/// 显示确认弹窗
/// </summary>
public class NameController : MonoBehaviour
{
    public static NameController instance;

    public Image maskImg;
    public Transform container;

    public Text txt,inputTex;

    public event Action<bool> OnCallBack;

    public void Show(Action<bool> callBack = null)
    {
        inputTex.text = "Enter Name...";
        if (MainRole.Instance.rankInfoList != null)
        {
            // Find returns null when no entry has Id 10030, so the list must hold one whenever it
            // is not null.
            inputTex.text = MainRole.Instance.rankInfoList.Find(ri => { return ri.Id == 10030; }).name;
        }
   
        container.localScale = Vector3.zero;
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            this.enabled = true;
        });

        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");

            // The shrink takes 0.5 seconds and the fade runs from 0.3 to 0.6 seconds, so
            // destruction follows at about 0.6 seconds.
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(gameObject);
                Messenger.DispatchEvent("GO_TO_NEXT");
            });
        }
    }

    

    /// <summary>
    /// 创建只有确定按钮的弹窗
    /// </summary>
    /// <returns></returns>
    public static NameController CreateAlert()
    {
        
        RectTransform prefab = Resources.Load<RectTransform>("NameModify");
        if (prefab)
        {
            RectTransform alert = GameObject.Instantiate<RectTransform>(prefab);
            alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            alert.localScale = Vector3.one;
            alert.localPosition = Vector3.zero;
            return alert.GetComponent<NameController>();
        }
        return null;
    }

    

    public void OnYesClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");

        if (MainRole.Instance.rankInfoList != null)
        {
            // The default name is applied only when the list exists; with a null list an empty
            // text is saved as is.
            if (string.IsNullOrEmpty(txt.text))
            {
                txt.text = "Melissa";
            }
            MainRole.Instance.rankInfoList.Find(ri => { return ri.Id == 10030; }).name = txt.text;
        }
        PlayerPrefs.SetString("RoleName", txt.text);
        PlayerPrefs.Save();

        OnClickClose();

    }

}
