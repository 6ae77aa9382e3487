/*
 * Drives the dress-up screen's controls. Category buttons show one highlight from selectObjList
 * and open that category's icon panel. Each release of the primary mouse button snaps the first
 * bar to the nearest of six fixed x positions. Navigation buttons lead to the MakeUp scene, the
 * vote flow or the ShowTime scene, and the relevant buttons are disabled while a delay, tween or
 * scene load is pending. UnlockDressUp is called by DressUpController to unlock the icons in all
 * twelve category containers.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG;

public class DressUpUi : CommonUIManager
{


    public Sprite up;
    public Sprite down;


    public AudioClip bgMusic2;

    public RectTransform topsIcons;
    public RectTransform bottomsIcons;
    public RectTransform jacketsIcons;
    public RectTransform onePiecesIcons;
    public RectTransform swimWearsIcons;
    public RectTransform sportsWearsIcons;
    public RectTransform ShoesIcons;
    public RectTransform headWearsIcons;
    public RectTransform earingsIcons;
    public RectTransform neckLacesIcons;
    public RectTransform braceletsIcons;
    public RectTransform handBagsIcons;

    /// <summary>
    /// Highlight objects for the category buttons; each category handler deactivates every entry,
    /// then activates the object it was given.
    /// </summary>
    public List<GameObject> selectObjList;

    /// <summary>
    /// Snap targets for firstContent's anchored x, filled in Awake; SnapFirstBar returns early
    /// while this is null or empty.
    /// </summary>
    private List<float> _posXList;



    private bool _up = true;
    public Button btn1;
    public Button btn2;
    public Button _dbtn;

    // Use this for initialization
    void Awake()
    {
        // Six targets from 250 down to -240, roughly 95 to 100 apart; their order matters only for
        // ties, where the earlier entry wins.
        _posXList = new List<float>();
        _posXList.Clear();
        _posXList.Add(250);
        _posXList.Add(145);
        _posXList.Add(50);
        _posXList.Add(-45);
        _posXList.Add(-145);
        _posXList.Add(-240);
    }



    /// <summary>
    /// Finds the list entry closest to the bar's current x and tweens there over 0.1 seconds.
    /// Example: x = 100 gives distances 150, 45, 50, 145, 245, 340, so the bar moves to 145.
    /// </summary>
    private void SnapFirstBar()
    {
        if (_posXList == null || _posXList.Count < 1) return;
        float x = firstContent.anchoredPosition.x;
        int index = 0;
        float resultV = Mathf.Abs(x - _posXList[0]);
        for (int i = 0; i < _posXList.Count; i++)
        {
            float tempV = Mathf.Abs(x - _posXList[i]);
            // Strict comparison keeps the first of equally near targets, so x = 197.5 (52.5 from
            // both 250 and 145) snaps to 250.
            if (tempV < resultV)
            {
                index = i;
                resultV = tempV;
            }
        }
        Debug.LogError("xMove:" + _posXList[index]);
        // Any running tween on the bar is stopped first so a new release mid-snap does not leave
        // two tweens competing for the position.
        firstContent.DOKill();
        firstContent.DOAnchorPosX(_posXList[index], 0.1f);
    }

    private void Update()
    {
        // Fires on every release of the primary button anywhere on screen, not only after dragging
        // the bar, so any tap re-snaps it.
        if (Input.GetMouseButtonUp(0))
        {
            SnapFirstBar();
        }
    }


    /// <summary>
    /// Calls Unlock on every ToolIconButton under each category container.
    /// </summary>
    public void UnlockDressUp()
    {
        // The true argument includes inactive children, so icons in currently hidden panels are
        // unlocked too.
        foreach (ToolIconButton rt in topsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in bottomsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in onePiecesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in jacketsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in swimWearsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in sportsWearsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in ShoesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in headWearsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in earingsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in neckLacesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in braceletsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in neckLacesIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
        foreach (ToolIconButton rt in handBagsIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            rt.Unlock();
        }
    }



    /// <summary>
    /// Every category handler follows the same steps: clear all highlights, show the given one,
    /// then open that category's container through the inherited ShowSecSelect with a
    /// category-specific number (3700 for tops, bottoms, jackets and one-pieces; 2550 or 2050 for
    /// the rest).
    /// </summary>
    public void OnTopsSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(topsIcons, 3700);
    }

    public void OnBottomSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(bottomsIcons, 3700);
    }

    public void OnJacketsSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(jacketsIcons, 3700);
    }

    public void OnOnePiecesSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(onePiecesIcons, 3700);
    }

    public void OnSwimWearSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(swimWearsIcons, 2550);
    }

    public void OnSportWearSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(sportsWearsIcons, 2050);
    }

    public void OnShoesWearSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(ShoesIcons, 2550);
    }

    public void OnHeadWearSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(headWearsIcons, 2050);
    }

    public void OnEaringsSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);

        ShowSecSelect(earingsIcons, 2550);
    }

    public void OnNeckLacesSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(neckLacesIcons, 2050);
    }

    public void OnBraceletsSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(braceletsIcons, 2050);
    }

    public void OnHandBagsSelect(GameObject obj)
    {
        foreach (GameObject g1 in selectObjList)
        {
            g1.SetActive(false);
        }
        obj.SetActive(true);
        ShowSecSelect(handBagsIcons, 2050);
    }



    public void UpOrDownFirBar(Button btn)
    {
    }


    /// <summary>
    /// Leaves for the MakeUp scene after a half-second delay; btn1 and btn2 are disabled first so a
    /// second tap cannot start another load, and this path never re-enables them.
    /// </summary>
    public void OnClickDressUpBack()
    {
        btn1.enabled = false;
        btn2.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        AfterTime(0.5f, delegate
        {
            MainRole.Instance.isMakeUpChange = false;
            MainRole.Instance.isDressUpChange = false;
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "MakeUp";
        });
    }

    /// <summary>
    /// Starts the view's presentation immediately, then after half a second asks the player to
    /// confirm before moving on to voting.
    /// </summary>
    public void OnClickDressUpNext()
    {
        btn1.enabled = false;
        btn2.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        DressUpController.Instance.view.ScreenPlayShow();
        AfterTime(0.5f, delegate
        {
            ConfirmPopUpController.CreateAlert().Show("Are you sure with your current style? You are going to compete for BEST STYLE of the season.", (flag) =>
            {
                if (flag)
                {
                    // On confirmation the music switches to bgMusic2, and the vote popup is
                    // created from the callback handed to the view's BgChangeByMiddle.
                    AudioManager.Instance.PlayBgMusic(bgMusic2);
                    DressUpController.Instance.view.BgChangeByMiddle(delegate
                    {
                        VoteByDressUp.CreateAlert().Show();
                    });
                }
                else
                {
                    // Declining restores btn1 and btn2, which otherwise stay disabled for the rest
                    // of this flow.
                    btn1.enabled = true;
                    btn2.enabled = true;
                }
            });
        });
    }



    /// <summary>
    /// Slides the first selection bar down to y = -463 over 0.5 seconds, locking its buttons and
    /// the toggle during the slide.
    /// </summary>
    public void DownFirBar()
    {
        // Without includeInactive only active buttons are collected, and this same array is used
        // to re-enable them when the slide ends.
        Button[] btnList = firstContent.GetComponentsInChildren<Button>();
        for (int i = 0; i < btnList.Length; i++)
        {
            btnList[i].enabled = false;
        }
        _dbtn.enabled = false;
        // A child named DBtn must exist under _dbtn; otherwise Find returns null and this line
        // throws.
        _dbtn.transform.Find("DBtn").GetComponent<Image>().sprite = up;
        // Killing earlier tweens keeps an unfinished slide from overriding this one.
        firSelectTrans.DOKill();
        firSelectTrans.DOAnchorPosY(-463, 0.5f).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            // _up changes only once the slide completes, not when it starts.
            _up = false;
            _dbtn.enabled = true;
            for (int i = 0; i < btnList.Length; i++)
            {
                btnList[i].enabled = true;
            }
        });
    }





    /// <summary>
    /// Disables the buttons in both content areas, then loads the ShowTime scene; nothing here
    /// re-enables them.
    /// </summary>
    public override void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        Button[] btnList1 = firstContent.GetComponentsInChildren<Button>();
        for (int i = 0; i < btnList1.Length; i++)
        {
            btnList1[i].enabled = false;
        }
        Button[] btnList2 = secondContent.GetComponentsInChildren<Button>();
        for (int i = 0; i < btnList2.Length; i++)
        {
            btnList2[i].enabled = false;
        }
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "ShowTime";
    }
}
