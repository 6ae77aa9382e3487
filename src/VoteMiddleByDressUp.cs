/*
 * Shows the dress-up score card: five random scores from 1 to 10, the character image taken from
 * MainRole, and a badge that grows and spins once before its particles play. CreateAlert loads the
 * SStepMuByDressUp prefab under the Canvas, and Show fills the card and adds the caller's
 * callback. OnClickNext sends GO_TO_MAKEUP_RANK, the same event as VoteMiddle, then closes the
 * card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class VoteMiddleByDressUp : MonoBehaviour
{
    public static VoteMiddleByDressUp instance;
    public Transform container;
    public Text txt1;
    public Text txt2;
    public Text txt3;
    public Text txt4;
    public Text txt5;
    public RawImage img1;

    public Transform tt;

    public event Action<bool> OnCallBack;

    public void Show(Action<bool> callBack = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        enabled = true;
        OnCallBack += callBack;
        // Int Range excludes 11, so every score is 1 to 10, drawn independently.
        txt1.text = UnityEngine.Random.Range(1, 11).ToString();
        txt2.text = UnityEngine.Random.Range(1, 11).ToString();
        txt3.text = UnityEngine.Random.Range(1, 11).ToString();
        txt4.text = UnityEngine.Random.Range(1, 11).ToString();
        txt5.text = UnityEngine.Random.Range(1, 11).ToString();
        img1.texture = MainRole.Instance.roleTex;
        // The ratio is the screen's width over height, e.g. 1280 by 720 gives about 1.78.
        // Multiplying by 1.0f keeps the division in floating point.
        img1.GetComponent<AspectRatioFitter>().aspectRatio = (Screen.width * 1.0f) / Screen.height;
        AudioManager.Instance.PlaySoundEffect("OTH/rate2", 1f, 0, true);
        tt.DOScale(Vector3.one, 1f);
        // One full turn about X in 1 s; FastBeyond360 keeps a 360 target from collapsing to zero
        // rotation.
        tt.DOLocalRotate(new Vector3(360f, 0, 0), 1f, RotateMode.FastBeyond360).OnComplete(() =>
        {
            tt.Find("ps").GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        });
    }

    /// <summary>
    /// 创建界面
    /// </summary>
    public static VoteMiddleByDressUp CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("SStepMuByDressUp");
        if (prefab)
        {
            RectTransform go = Instantiate(prefab);
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<VoteMiddleByDressUp>();
        }
        return null;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnClickClose(Action cb = null)
    {
        // Only the first close does anything: it fires the callbacks once and queues one destroy.
        // That destroy still happens, because a disabled component keeps running its coroutines.
        if (enabled)
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
            AfterTime(0.8f, () => { Destroy(this.gameObject); });
            if (cb != null)
            {
                cb();
            }
            if (OnCallBack != null)
            {
                OnCallBack(true);
            }
            OnCallBack = null;
        }

    }

    /// <summary>
    /// 延迟执行
    /// </summary>
    /// <param name="time">延迟时间</param>
    /// <param name="call">延迟后的执行事件</param>
    public void AfterTime(float time, Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }
    IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);

        if (callBack != null)
        {
            callBack();
        }
    }

    public void OnClickNext(Button btn)
    {
        // Disabling the pressed Button stops repeat clicks during the 0.8 s before destruction.
        btn.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        Messenger.DispatchEvent("GO_TO_MAKEUP_RANK");
        OnClickClose();
    }
}
