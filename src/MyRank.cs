/*
 * Fills a leaderboard from MainRole.Instance.rankInfoList, animates the row with Id 10030 climbing
 * a few ranks, and then shows a yes/no panel whose answer goes to OnCallBack subscribers. Awake
 * pairs each child row with the list entry at the same index. Show moves the rows, writes the new
 * ranks back, re-sorts the list, and after fixed delays chains into Show2. The enabled flag gates
 * the close handlers, which shrink the panel before they invoke callbacks and dispatch a Messenger
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using DG.Tweening.Core;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Leaderboard popup that moves the player's row (Id 10030) up a few ranks, then asks whether to
/// continue. Show's callback hears true on yes and false on no.
/// </summary>
public class MyRank : MonoBehaviour
{
    public static MyRank instance;
    public Transform container;
    public Sprite speSpr;
    public Transform rankRoot;
    private RankInfo[] riList;
    public Transform container2;
    public Image maskImg;
    public GameObject d1Obj;
    public GameObject d2Obj;

    /// <summary>
    /// Each Show call adds its callback, so repeated calls deliver the answer to every one of them.
    /// </summary>
    public event Action<bool> OnCallBack;


    void Awake()
    {
        // Rows come back in hierarchy order and row i reads entry i of the shared list, so the
        // list must hold at least as many entries as there are rows.
        riList = rankRoot.GetComponentsInChildren<RankInfo>();
        for (int i = 0; i < riList.Length; i++)
        {
            riList[i].Id = MainRole.Instance.rankInfoList[i].Id;
            riList[i].rank = MainRole.Instance.rankInfoList[i].rank;
            riList[i].name = MainRole.Instance.rankInfoList[i].name;

            riList[i].transform.Find("txt").GetComponent<Text>().text = riList[i].name;

            if (string.IsNullOrEmpty(riList[i].name))
            {
                riList[i].transform.Find("txt").GetComponent<Text>().text = "Melissa";
            }
            riList[i].transform.Find("txt2").GetComponent<Text>().text = riList[i].rank;

            if (riList[i].Id == 10030)
            {
                riList[i].transform.Find("bg3").GetComponent<Image>().sprite = speSpr;
                riList[i].transform.Find("bg3").GetComponent<Image>().SetNativeSize();
                // The sprite rect spans the full screen size, so roleTxTex must be at least
                // Screen.width by Screen.height.
                riList[i].transform.Find("bg2/UI").GetComponent<Image>().sprite = Sprite.Create(MainRole.Instance.roleTxTex, new Rect(0, 0, Screen.width, Screen.height), Vector2.one * 0.5f);
                riList[i].transform.Find("bg2/UI").GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
            }
        }
    }

    public void Show(Action<bool> callBack = null)
    {
        AudioManager.Instance.PlaySoundEffect("OTH/Slide");
        if (riList != null)
        {
            // get self item
            RankInfo ri = null; int index_self = -1;
            for (int i = 0; i < riList.Length; i++)
            {
                if (riList[i].Id == 10030)
                {
                    ri = riList[i]; index_self = i; break;
                }
            }
            if (ri == null) { goto prompt; }

            // get back index
            int back_rank = int.Parse(ri.rank) - UnityEngine.Random.Range(2, 5); if (back_rank < 1) { back_rank = 1; }
            // Random.Range on ints excludes its upper bound, so back_rank above is 2, 3 or 4 ranks
            // higher, clamped at 1; for example, rank 7 drawing 3 targets rank 4. Ranks must parse
            // as integers or int.Parse throws. This loop finds the row holding that rank by string
            // match.
            int back_index = -1; for (int i = 0; i < riList.Length; i++) { if (riList[i].rank.Equals(back_rank.ToString())) { back_index = i; break; } }
            if (back_index == -1) { goto prompt; };
            Debug.LogError(back_index + "start");
            // move
            List<Vector3> posList = new List<Vector3>(); posList.Clear();
            // Positions are copied before any tween starts, so each row heads to a slot's original
            // place rather than a half-moved one.
            for (int i = 0; i < riList.Length; i++)
            {
                float x = riList[i].transform.localPosition.x;
                float y = riList[i].transform.localPosition.y;
                float z = riList[i].transform.localPosition.z;
                posList.Add(new Vector3(x, y, z));
            }
            AudioManager.Instance.PlaySoundEffect("OTH/cartoon-slide-whistle-up-fast-01");
            // Walks from the player's row up to the target row, and runs only when back_index is
            // not above index_self. Example: self at index 6 with rank 7 and target index 3. Rows
            // 3, 4 and 5 become ranks 5, 6 and 7 and slide to slots 4, 5 and 6, while self takes
            // rank 4 and slot 3.
            for (int i = index_self; i >= back_index; i--)
            {
                if (riList[i].Id == 10030)
                {
                    riList[i].rank = back_rank.ToString();
                    riList[i].transform.Find("txt2").GetComponent<Text>().text = back_rank.ToString();
                    riList[i].transform.DOLocalMove(posList[back_index], 1.5f);

                    MainRole.Instance.rankInfoList[i].rank = riList[i].rank;
                }
                else
                {
                 
                    riList[i].rank = (int.Parse(riList[i].rank) + 1).ToString();
                    riList[i].transform.Find("txt2").GetComponent<Text>().text = riList[i].rank;
                    riList[i].transform.DOLocalMove(posList[i+1], 1.5f);
                    // The shared entry at the same index gets the same rank. After the loop, Sort
                    // orders the shared list by numeric rank, so the next Awake, which pairs rows
                    // by index, lays them out in their new order; riList keeps its old order.
                    MainRole.Instance.rankInfoList[i].rank = riList[i].rank;
                }
            }
            // reserve data
            MainRole.Instance.rankInfoList.Sort((ri1, ri2) => { return int.Parse(ri1.rank).CompareTo(int.Parse(ri2.rank)); });
        }

    prompt:
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        this.enabled = true;
        OnCallBack += callBack;
     
        // 1.5 seconds matches the slide tween; Show2 follows at 3 seconds.
        AfterTime(1.5f, ()=> {
            AudioManager.Instance.PlaySoundEffect("OTH/Finish Melodic");
        });
        AfterTime(3, () =>
        {
            AudioManager.Instance.PlaySoundEffect("OTH/rate3");
            Show2();
        });
    }



    /// <summary>
    /// The coroutine belongs to this component; it stops if the GameObject is destroyed or
    /// deactivated, but not when enabled is set to false.
    /// </summary>
    public void AfterTime(float time, System.Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }


    // UI专用，其他用同名函数
    public void OnClickClose()
    {
        // The enabled check blocks double activation; the object is destroyed at once with no
        // closing tween.
        if (this.enabled)
        {
            this.enabled = false;
            Destroy(gameObject);
        }
    }

    public static MyRank CreateAlert()
    {

        // Returns null when the prefab is missing; otherwise the copy is centred at unit scale
        // under the object tagged Canvas.
        RectTransform prefab = Resources.Load<RectTransform>("SSMuMakeUp");
        if (prefab)
        {
            RectTransform alert = GameObject.Instantiate<RectTransform>(prefab);
            alert.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            alert.localScale = Vector3.one;
            alert.localPosition = Vector3.zero;
            return alert.GetComponent<MyRank>();
        }
        return null;
    }

    public void Show2()
    {
        container2.localScale = Vector3.zero;
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");

        //判断适用
        d1Obj.SetActive(MakeUpController.Instance != null);
        d2Obj.SetActive(DressUpController.Instance != null);

        // The close handlers stay inert until the 0.1 second delay and 0.7 second pop finish and
        // re-enable the component.
        container2.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            this.enabled = true;
            
        });
    }

    public void OnYesClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // The callbacks run only after the one second shrink; on this path the popup object is not
        // destroyed.
        OnClickClose(()=> {
            if (OnCallBack != null) { OnCallBack(true); }
            Messenger.DispatchEvent("MAKEUP_YES");
        });
    }

    public void OnNoClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        OnClickClose(() => {
            if (OnCallBack != null) { OnCallBack(false); }
            OnClickClose2();
            Messenger.DispatchEvent("MAKEUP_NO");
        });
    }

    public void OnClickClose(Action cb = null)
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
            container2.DOScale(0, 1.0f).SetEase(Ease.InBack).OnComplete(() => {
                
                maskImg.gameObject.SetActive(false);
                if (cb != null)
                {
                    cb();
                }
            });
        }
    }

    public void OnClickClose2()
    {
        // There is no enabled check here, so it works from the close callback after enabled is
        // already false. The delayed Destroy still runs because disabling a component does not
        // stop its coroutines.
        this.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        AfterTime(0.8f, () => {
            Destroy(gameObject);
        });
    }
}
