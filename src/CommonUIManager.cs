/*
 * Drives a two-level sliding menu with DOTween, opens the shop popup, and offers coroutine helpers
 * for delayed callbacks and for loading textures from the streaming assets path. The first and
 * second select panels move only along x. The second panel's content is swapped while it is slid
 * out, and ClearSecondbar parks the previous bar on this object so it can be shown again later.
 * Each slide first calls DOKill on its panel so a new tween never runs against an unfinished one.
 */
using System;
using System.Collections;
using DG.Tweening;
using NewAssets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

public class CommonUIManager : MonoBehaviour
{
    public RectTransform uiBar;
    public RectTransform firSelectTrans;
    public RectTransform secSelectTrans;
    public RectTransform secondContent;
    public RectTransform firstContent;

    public virtual void OnClickFinish()
    {
    }

    public void AfterTime(float time, Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }


    private IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null) callBack();
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36", 1);
        var iapRes = Resources.Load<Transform>("IapPopUp");
        var trans = Instantiate(iapRes);
        trans.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        // SetParent keeps the world transform by default, so scale and position are reset
        // afterwards to put the popup at the canvas centre at its own size.
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
    }

    public void ShowFirSelect()
    {
        // Resets the first list to its start before the panel slides in to x = 287.
        firstContent.anchoredPosition = Vector2.zero;
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosX(287, 0.75f).SetEase(Ease.OutCubic);
    }

    public void ShowSecSelect(RectTransform bar, float height = 0)
    {
        secSelectTrans.DOKill();
        // Slides the second panel out to x = 432, swaps in the new bar while it is off to the
        // side, then slides it back to x = 291.
        secSelectTrans.DOAnchorPosX(432, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // Removes the previous bar first; ClearSecondbar takes only child 0, so secondContent
            // must hold at most one bar.
            ClearSecondbar();
            bar.gameObject.SetActive(true);

            bar.SetParent(secondContent);
            bar.localScale = Vector3.one;
            // height sets the content height and starting offset. The content then eases from
            // y = height to zero over one second.
            secondContent.sizeDelta = new Vector2(0, height);
            secondContent.anchoredPosition = new Vector2(0, height);
            secSelectTrans.DOKill();
            secSelectTrans.DOAnchorPosX(291, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                secondContent.DOAnchorPos(Vector2.zero, 1);
            });
        });
    }

    public void BackFirSelect()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36", 1);
        secSelectTrans.DOKill();
        secSelectTrans.DOAnchorPosX(0, 0.75f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(287, 0.75f).SetEase(Ease.OutCubic);
        });
    }

    public void HideFirSelect()
    {
        secSelectTrans.DOKill();
        // The two panels retract one after the other at 0.35 s each, so the whole hide takes about
        // 0.7 s.
        secSelectTrans.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firSelectTrans.DOKill();
            firSelectTrans.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutCubic).OnComplete(() => { });
        });
    }

    public void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            // The bar is parked on this object, far off screen at (2000, 2000) and inactive, so
            // ShowSecSelect can reparent it again.
            var child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void LoadOrReplaceTex(string url, Action<Texture> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplace(url, callBack));
    }

    private IEnumerator LoadTextureAndReplace(string url, Action<Texture> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            // A null or empty error counts as success; on failure the callback gets null, so
            // callers must handle that.
            if (www.error == null || www.error.Length == 0)
            {
                var tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = url;
                if (callBack != null)
                    callBack(tex);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }

        www.Dispose();
    }
}
