/*
 * Drives a Unity makeup screen. Each first-level category handler clears its icon toggles, points
 * one of the shared MakeupTool objects at a paint layer of the character, and opens a second-level
 * icon list. Picking an icon downloads a PNG from the streaming-assets path into the tool's source
 * texture and slides the tool on screen. ShowMakeUpTool and HideTool share m_CurTool and
 * m_isHideTool to track which tool is out and whether it is leaving. The DIY eye shadow and
 * lipstick modes clone the whole character into an enlarged close-up, copy its paint canvases into
 * the clone, switch part bars in fou4Content, and copy the canvases back before destroying the
 * clone; releasing the mouse snaps the first-level bar, and the back and next buttons load the map
 * scene or confirm and start the vote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

/// <summary>
/// Uses firstContent, firSelectTrans, secSelectTrans, ShowSecSelect, AfterTime and LoadOrReplaceTex
/// from CommonUIManager, and reaches MakeUpController, MainRole and AudioManager through their
/// Instance properties in almost every handler.
/// </summary>
public class MakeUpUi : CommonUIManager
{
    /// <summary>
    /// Icon containers, one per category. Each holds ToolIconButton and Toggle components below it,
    /// and the category handlers read a ToggleGroup from the container itself.
    /// SelectSpecialChangeMeum matches the DIY part containers by GameObject name, so their scene
    /// names must stay in step with its case labels.
    /// </summary>
    public RectTransform hairStyleIcons;
    public RectTransform hairColorIcons;
    public RectTransform contactIcons;
    public RectTransform browIcons;
    public RectTransform eyeShadowIcons;
    public RectTransform eyeShadowDiyPart1Icons;
    public RectTransform eyeShadowDiyPart2Icons;
    public RectTransform eyeShadowDiyPart3Icons;
    public RectTransform eyeShadowDiyPart4Icons;
    public RectTransform eyeLinerIcons;
    public RectTransform lashIcons;
    public RectTransform blusherIcons;
    public RectTransform facePaintIcons;
    public RectTransform lipstickIcons;
    public RectTransform lipstickDiyPart1Icons;
    public RectTransform lipstickDiyPart2Icons;
    public RectTransform lipstickFinishIcons;
    public RectTransform headWearIcons;
    public RectTransform EaringIcons;

    /// <summary>
    /// Draggable painting tools, several of them reused. blusherTool paints both the blusher and
    /// face paint layers, eyeshadowTool paints hair, eye shadow and the DIY shadow parts, and
    /// lipstickTool paints normal and DIY lipstick. Each category handler therefore retargets the
    /// tool's painterCanvas before use.
    /// </summary>
    public MakeupTool browTool;
    public MakeupTool blusherTool;
    public MakeupTool eyelineTool;
    public MakeupTool eyeshadowTool;
    public MakeupTool eyelashTool;
    public MakeupTool lipstickTool;

	/// <summary>
	/// Tool most recently passed to ShowMakeUpTool, which writes this field through its ref
	/// parameter; HideTool slides it away and clears it when the slide ends.
	/// </summary>
	RectTransform m_CurTool;
	/// <summary>
	/// True from the start of a HideTool slide until it completes. ShowMakeUpTool treats a tool in
	/// this state as hidden and replays the slide-in instead of the jump animation.
	/// </summary>
	bool m_isHideTool;

    public List<Sprite> lipList;
    /// <summary>
    /// Category highlight objects. Every first-level handler turns all of them off and turns on the
    /// one it was given. When element 0 is active, UpOrDownFirBar and DownFirBar show
    /// hairColorIcons, and the downward move also hides the tool.
    /// </summary>
    public List<GameObject> selectObjList;

    /// <summary>
    /// Close-up panel, scaled to 1.2 when a DIY mode opens and to zero when it closes. FDMask is
    /// shown with it and is also hidden when the vote confirmation is declined.
    /// </summary>
    public GameObject FDObj;
    public GameObject FDMask;
    /// <summary>
    /// newMaterial goes on targetSr and targetImg once the close-up finishes growing. On close,
    /// targetSr gets oldMaterial back and targetImg gets null, which leaves the Image on Unity's
    /// default UI material.
    /// </summary>
    public Material oldMaterial;
    public Material newMaterial;

    public SpriteRenderer targetSr;
    public Image targetImg;
    /// <summary>
    /// The character clone shown in the close-up, or null when none exists. OpenSpecialSecMeum
    /// creates it and CloseSpecialChangeMeum destroys it; LOrR, ToL and SetCloneTransImg do nothing
    /// while it is null.
    /// </summary>
    public Transform targetTrans;

    /// <summary>
    /// btn1 and btn2 are disabled by both the back and next handlers; btn1 is also hidden for the
    /// whole time a DIY close-up is open.
    /// </summary>
    public Button btn1;
    public Button btn2;

    /// <summary>
    /// Sprites swapped onto the "DBtn" child of the bar button to show which way the bar moves
    /// next.
    /// </summary>
    public Sprite up;
    public Sprite down;

    /// <summary>
    /// The DIY openers leave exactly one of these two groups active, so their first elements tell
    /// which mode is current. LOrR ignores clicks in lipstick mode, and the close handler plays ps
    /// in shadow mode and ps2 otherwise.
    /// </summary>
    public List<GameObject> diyShadowObjList;
    public List<GameObject> diyLipstickList;

    /// <summary>
    /// Holds one DIY part bar at a time; SelectSpecialChangeMeum parks the old bar and slides the
    /// new one in.
    /// </summary>
    public RectTransform fou4Content;
    public RectTransform fou4SelectTrans;

    /// <summary>
    /// Part indicators. fou5ObjList covers the four eye shadow parts in order. fou4ObjList covers
    /// lipstick, where part 1 uses element 1, part 2 element 0 and part 3 element 2. Only the
    /// chosen part's indicator stays active.
    /// </summary>
    public List<GameObject> fou4ObjList;
    public List<GameObject> fou5ObjList;

    /// <summary>
    /// Played when the player confirms the vote in OnClickMakeUpNext.
    /// </summary>
    public AudioClip bgMusic2;

    public ParticleSystem ps;
    public ParticleSystem ps2;

    /// <summary>
    /// Snap stops for firstContent, filled once in Awake; SnapFirstBar returns early if it is
    /// empty.
    /// </summary>
    List<float> _posXList;

    /// <summary>
    /// Button whose DBtn sprite and enabled state DownFirBar drives, separate from the button
    /// passed to UpOrDownFirBar.
    /// </summary>
    public Button _dbtn;

    void Awake()
    {
        // Snap stops for firstContent's anchored x, in descending order about 100 apart.
        // SnapFirstBar picks whichever stop is closest.
        _posXList = new List<float>();
        _posXList.Clear();
        _posXList.Add(300);
        _posXList.Add(195);
        _posXList.Add(100f);
        _posXList.Add(5f);
        _posXList.Add(-90);
        _posXList.Add(-195);
        _posXList.Add(-300);
    }

    /// <summary>
    /// 左右滑动后回调，这个是根据最终位置来计算的
    /// </summary>
    void SnapFirstBar()
    {
        if (_posXList == null || _posXList.Count < 1)
        {
            return;
        }

        // Worked example: endX = 150 gives distances 150, 45, 50, 145 and so on, so the stop at
        // 195 wins.
        float endX = firstContent.anchoredPosition.x;

        int index = 0;


        // The search starts from stop 0, so the first iteration compares it with itself and
        // changes nothing. The strict < keeps the earlier stop on a tie: endX = 147.5 is 47.5 from
        // both 195 and 100 and snaps to 195.
        float disA = Mathf.Abs(endX - _posXList[0]);

        for (int i = 0; i < _posXList.Count; i++)
        {

            float curDis = Mathf.Abs(endX - _posXList[i]);


            if (curDis < disA)
            {
                index = i;
                disA = curDis;
            }
        }

         Debug.LogError("xMove:"+_posXList[index]);

        // Kills any running tween without completing it, so the snap starts from the content's
        // current position and two tweens never fight over x.
        firstContent.DOKill(false);

        firstContent.DOAnchorPosX(_posXList[index], 0.1f);
    }

    void Update()
    {
        // Runs on every left-button release anywhere on screen, not only after a drag of the bar,
        // so a tap elsewhere also re-snaps the bar.
        if (Input.GetMouseButtonUp(0))
        {
            SnapFirstBar();
        }
    }

    /// <summary>
    /// Unlocks every icon in every category, including those under inactive objects.
    /// </summary>
    public void UnlockMakeUp()
    {
        // includeInactive true reaches icons whose objects are hidden. A container left unassigned
        // throws here and stops every category after it from being unlocked.
        foreach (var item in hairStyleIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in hairColorIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in contactIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in browIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeShadowIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeShadowDiyPart1Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeShadowDiyPart2Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeShadowDiyPart3Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeShadowDiyPart4Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in eyeLinerIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in lashIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in blusherIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in facePaintIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in lipstickIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in lipstickDiyPart1Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in lipstickDiyPart2Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in lipstickFinishIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in headWearIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

        foreach (var item in EaringIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
    }

    void ChangeSourceTexAboutTool(string url, MakeupTool tool, int index = 0, Action callBack = null)
    {
        StartCoroutine(ChangeToolSourceTex(url, tool, index, callBack));
    }

    /// <summary>
    /// Downloads ResManager.streamingAssetPath + url and stores the result on the tool: index 0
    /// replaces sourceTex and index 1 replaces sourceTex2. Each selection starts its own coroutine,
    /// so quick repeated picks run side by side, and the download that finishes last is the one the
    /// tool keeps.
    /// </summary>
    IEnumerator ChangeToolSourceTex(string url, MakeupTool tool, int index = 0, Action callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);

        // Suspends the coroutine until the request has finished, successfully or not.
        yield return www;


        if (www.isDone)
        {
            // The old texture is destroyed before the new one is assigned, so repeated picks do
            // not pile up textures in memory. allowDestroyingAssets false refuses to destroy a
            // texture that is a project asset.
            if (index == 0 && tool.sourceTex)
            {
                GameObject.DestroyImmediate(tool.sourceTex, false);
            }
            else if (index == 1 && tool.sourceTex2)
            {
                GameObject.DestroyImmediate(tool.sourceTex2, false);
            }

            Texture2D t2D = www.textureNonReadable;
            // Clamp keeps the brush from wrapping the opposite edge of the texture in at its
            // borders.
            t2D.wrapMode = TextureWrapMode.Clamp;

            if (index == 0)
            {
                tool.sourceTex = t2D;
            }
            else if (index == 1)
            {
                tool.sourceTex2 = t2D;

            }

            // Runs only after the texture is assigned; none of the shown callers pass a callback.
            if (callBack != null)
            {
                callBack();
            }

        }


        if (www.error != null && www.error.Length > 0)
        {
            print(www.error);
        }

        // Reached on every path through the coroutine, so the request is always released once it
        // has been read.
        www.Dispose();

    }

    void ChangeIconAboutTool(string url, Image icon)
    {
        StartCoroutine(ChangeToolIcon(url, icon));
    }

    IEnumerator ChangeToolIcon(string url, Image icon)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);

        yield return www;


        if (www.isDone)
        {
            // The old sprite is destroyed first, then its texture, which is read before that
            // destroy.
            Texture2D oldTex = icon && icon.sprite ? icon.sprite.texture : null;
            if (icon && icon.sprite)
            {
                GameObject.DestroyImmediate(icon.sprite, false);
            }
            if (oldTex)
            {
                GameObject.DestroyImmediate(oldTex, false);
            }
            Texture2D t2D = www.textureNonReadable;
            t2D.wrapMode = TextureWrapMode.Clamp;

            icon.overrideSprite = Sprite.Create(t2D, new Rect(0, 0, t2D.width, t2D.height), Vector2.one * 0.5f);
        }


        if (www.error != null && www.error.Length > 0)
        {
            print(www.error);
        }

        www.Dispose();
    }

    /// <summary>
    /// Shows targetTool by sliding it to anchored x = dx over time seconds. curTool always points
    /// at the target afterwards, even if it was already on screen.
    /// </summary>
    void ShowMakeUpTool(ref RectTransform curTool, MakeupTool targetTool, float dx, float time)
    {
		curTool = targetTool.transform as RectTransform;


		// A tool that is inactive or still in its hide slide gets the full entrance; one that is
		// visible and settled only gets its jump animation.
		if (targetTool.gameObject.activeSelf == false||m_isHideTool)
		{
            targetTool.gameObject.SetActive(true);
			// Dragging stays off during the slide and is turned back on only in OnComplete, so the
			// tool cannot be grabbed mid-tween.
			targetTool.GetComponent<UGUIDrag>().enabled = false;

            // The DOKill after this sound also stops a HideTool slide still running on this tool.
            // That hide's OnComplete then never runs, so it cannot deactivate the tool after it
            // has been shown again.
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button", 1, 0f, true);


			(targetTool.transform as RectTransform).DOKill(false);


			(targetTool.transform as RectTransform)
				.DOAnchorPosX(dx, time)
				.SetEase(Ease.OutBack)
				.OnComplete(() => 
					{
						targetTool.GetComponent<UGUIDrag>().enabled = true;
					});

		}
		else
		{
			targetTool.PlayJumpAnim();
		}
    }

	/// <summary>
	/// Called by every category handler and before each DIY part switch, so an open tool leaves
	/// before the next one appears.
	/// </summary>
	public void HideTool()
	{
		if (m_CurTool)
		{
			m_CurTool.DOKill(false);
			m_isHideTool = true;
			// Dragging is turned off at once so a drag cannot fight the slide-out.
			m_CurTool.GetComponent<UGUIDrag>().enabled = false;
			// The tool slides to x = 120 to leave the screen. Only on completion does it
			// deactivate that tool, and clear m_CurTool unless another tool was shown since.
			// If this tween is killed, m_CurTool and m_isHideTool stay as they are.
			RectTransform tool = m_CurTool;
			m_CurTool.DOAnchorPosX(120,0.5f).SetEase(Ease.InBack).OnComplete(() =>
			{
				tool.gameObject.SetActive(false);
				if (m_CurTool == tool)
				{
					m_CurTool = null;
				}
				m_isHideTool = false;
			});
		}
	}


    /// <summary>
    /// _up is true while firSelectTrans sits at y = -363, so the next UpOrDownFirBar press moves it
    /// to -463. Both bar methods change it only in their tween callbacks.
    /// </summary>
    bool _up = true;
    /// <summary>
    /// _left is true while the clone sits at local x = -108; LOrR and ToL flip it when their moves
    /// to 180, or back, finish.
    /// </summary>
    bool _left = true;
    /// <summary>
    /// Toggles firSelectTrans between y = -463 and -363 over 0.5 s. Every collected button and btn
    /// stay disabled until the tween ends, so a second press cannot start the opposite move midway.
    /// </summary>
    public void UpOrDownFirBar(Button btn)
    {
        // Hair colours are hidden in both directions. On the way to -463 they come back only if
        // the hair highlight, selectObjList[0], is on.
        hairColorIcons.gameObject.SetActive(false);

        AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0f, true);

        // Without includeInactive only active buttons are collected, and the callback re-enables
        // that same array, so buttons inactive at the press keep their enabled state.
        Button[] btnList = firstContent.GetComponentsInChildren<Button>();

        for (int i = 0; i < btnList.Length; i++)
        {
            btnList[i].enabled = false;
        }

        btn.enabled = false;


        if (_up)
        {
            btn.transform.Find("DBtn").GetComponent<Image>().sprite = up;

            firSelectTrans.DOKill(false);

            firSelectTrans.DOAnchorPosY(-463, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                _up = false;

                btn.enabled = true;

                for (int i = 0; i < btnList.Length; i++)
                {
                    btnList[i].enabled = true;
                }

                hairColorIcons.gameObject.SetActive(false);

                if (selectObjList[0].activeSelf)
                {
                    hairColorIcons.gameObject.SetActive(true);
                }
            });
        }
        else
        {
            btn.transform.Find("DBtn").GetComponent<Image>().sprite = down;

            firSelectTrans.DOKill(false);

            // Moving back to -363 with hair selected also sends the current tool away.
            if (selectObjList[0].activeSelf)
            {
                HideTool();
            }

            firSelectTrans.DOAnchorPosY(-363, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                _up = true;

                btn.enabled = true;

                for (int i = 0; i < btnList.Length; i++)
                {
                    btnList[i].enabled = true;
                }
            });
        }
    }

    /// <summary>
    /// Makes the same move to y = -463 as the first branch of UpOrDownFirBar, but through _dbtn,
    /// with no sound and no early hide of the hair colours. It runs whatever _up holds and leaves
    /// _up false.
    /// </summary>
    public void DownFirBar()
    {
        Button[] btnList = firstContent.GetComponentsInChildren<Button>();

        for (int i = 0; i < btnList.Length; i++)
        {
            btnList[i].enabled = false;
        }

        _dbtn.enabled = false;


        _dbtn.transform.Find("DBtn").GetComponent<Image>().sprite = up;

        firSelectTrans.DOKill(false);

        firSelectTrans.DOAnchorPosY(-463, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                _up = false;

                _dbtn.enabled = true;

                for (int i = 0; i < btnList.Length; i++)
                {
                    btnList[i].enabled = true;
                }

                hairColorIcons.gameObject.SetActive(false);

                if (selectObjList[0].activeSelf)
                {
                    hairColorIcons.gameObject.SetActive(true);
                }
            });
    }

    #region 整体

    /// <summary>
    /// Both buttons stay disabled because the scene is being left. Inside the AfterTime callback it
    /// stores 1 under the PlayerPrefs key "candyAd", clears both change flags on MainRole, and
    /// spawns the Resources "Loading" prefab with "Map" as the next scene.
    /// </summary>
    public void OnClickMakeUpBack()
    {
        btn1.enabled = false;
        btn2.enabled = false;

        AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0f, true);

        AfterTime(0.5f, () =>
            {
                PlayerPrefs.SetInt("candyAd", 1);

                MainRole.Instance.isDressUpChange = false;
                MainRole.Instance.isMakeUpChange = false;

                Loading load = Instantiate(Resources.Load<Loading>("Loading"));
                load.nextScene = "Map";
            });
    }


    /// <summary>
    /// 投票
    /// </summary>
    public void OnClickMakeUpNext()
    {
        // On yes, btn1 and btn2 stay disabled while the background music switches to bgMusic2 and
        // the vote popup opens after BgChangeByMiddle. On no, FDMask is hidden and both buttons
        // are enabled again.
        btn1.enabled = false;
        btn2.enabled = false;

        AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0f, true);


        MakeUpController.Instance.view.ScreenPlayShow();


        AfterTime(0.5f, () =>
            {

                ConfirmPopUpController
                 .CreateAlert()
                 .Show("Are you sure with your current makeup? You are going to compete for BEST MAKEUP of the season.", (flag) =>
                     {
                         if (flag)
                         {
                            //背景音乐换晚宴音乐
                             AudioManager.Instance.PlayBgMusic(bgMusic2);

                             MakeUpController.Instance.view.BgChangeByMiddle(() =>
                                 {
                                     VoteByMakeUp.CreateAlert().Show();
                                 });
                         }
                         else
                         {
                             FDMask.gameObject.SetActive(false);
                             btn1.enabled = true;
                             btn2.enabled = true;
                         }

                     });
            });

    }

    #endregion

    #region 第一级菜单选项

    #region 眉毛
    /// <summary>
    /// The first-level handlers below follow this order: hide the hair colour list, send the
    /// current tool away, move the highlight to obj, clear the category's toggles, and open its
    /// list through ShowSecSelect with a per-category value.
    /// </summary>
    public void OnContactToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

		HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        // A ToggleGroup that disallows switch-off forces its last toggle back on. Switch-off is
        // therefore allowed only while the active toggles are cleared, then disallowed again, so
        // no icon starts selected but a later click cannot clear a selection.
        contactIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in contactIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        contactIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        ShowSecSelect(contactIcons, 1550f);
    }

    public void OnBrowToolSelect(GameObject obj)
    {
		hairColorIcons.gameObject.SetActive(false);

		HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        browIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in browIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        browIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        ShowSecSelect(browIcons, 1550f);
    }

    public void OnBrowSelect(string i)
    {
        // For i = "3" this loads BBL1002/MakeUp/brows/brows_3.png. The load starts and the tool is
        // shown at once, so the tool keeps its previous source texture until the download ends.
        string s = "BBL1002/MakeUp/brows/brows_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, browTool));


        // Brow, eye liner, lash, blusher, face paint and lipstick tools settle at x = -60; eye
        // shadow uses -45 and the DIY tools 10.
        ShowMakeUpTool(ref m_CurTool, browTool, -60f, 0.7f);
    }

    public void OnEyeLinerToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        eyeLinerIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in eyeLinerIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        eyeLinerIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        ShowSecSelect(eyeLinerIcons, 2050f);
    }

    public void OnEyeLinerSelect(string i)
    {
        // The folder depends on the role: p2 uses girl2, p3 girl4, p4 girl1, and any other value
        // keeps girl3. The ifs are separate, but the values differ, so at most one matches.
        string s = "BBL1002/MakeUp/girl3_eyeline/eyeline_" + i + ".png";

        if (MainRole.Instance.roleAssetPath.Equals("p2"))
        {
            s = "BBL1002/MakeUp/girl2_eyeline/eyeline_" + i + ".png";
        }

        if (MainRole.Instance.roleAssetPath.Equals("p3"))
        {
            s = "BBL1002/MakeUp/girl4_eyeline/eyeline_" + i + ".png";
        }

        if (MainRole.Instance.roleAssetPath.Equals("p4"))
        {
            s = "BBL1002/MakeUp/girl1_eyeline/eyeline_" + i + ".png";
        }

        StartCoroutine(ChangeToolSourceTex(s, eyelineTool));


        ShowMakeUpTool(ref m_CurTool, eyelineTool, -60f, 0.7f);
    }

    public void OnEyeLashToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        lashIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in lashIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        lashIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        ShowSecSelect(lashIcons, 2050f);
    }

    public void OnEyeLashSelect(string i)
    {
        // Same role-to-folder mapping as OnEyeLinerSelect, applied to eyelash textures.
        string s = "BBL1002/MakeUp/girl3_eyelash/eyelash_" + i + ".png";

        if (MainRole.Instance.roleAssetPath.Equals("p2"))
        {
            s = "BBL1002/MakeUp/girl2_eyelash/eyelash_" + i + ".png";
        }

        if (MainRole.Instance.roleAssetPath.Equals("p3"))
        {
            s = "BBL1002/MakeUp/girl4_eyelash/eyelash_" + i + ".png";
        }

        if (MainRole.Instance.roleAssetPath.Equals("p4"))
        {
            s = "BBL1002/MakeUp/girl1_eyelash/eyelash_" + i + ".png";
        }

        StartCoroutine(ChangeToolSourceTex(s, eyelashTool));


        ShowMakeUpTool(ref m_CurTool, eyelashTool, -60f, 0.7f);
    }

    public void OnBlusherToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        blusherIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in blusherIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        blusherIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        // Set on every entry because OnFacePaintToolSelect points the same tool at the facePaint
        // layer. A character without a "blusher" child throws here.
        blusherTool.GetComponent<MakeupTool>().painterCanvas = MakeUpController.Instance.view.girlTrans.Find("blusher").GetComponent<RenderTexturePainter>();

        ShowSecSelect(blusherIcons, 2050f);
    }

    public void OnBlusherSelect(string i)
    {
        string s = "BBL1002/MakeUp/blusher/blusher_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, blusherTool));


        ShowMakeUpTool(ref m_CurTool, blusherTool, -60f, 0.7f);
    }

    public void OnFacePaintToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        facePaintIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in facePaintIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        facePaintIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        MakeUpController.Instance.ui.blusherTool.GetComponent<MakeupTool>().painterCanvas = MakeUpController.Instance.view.girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>();

        ShowSecSelect(facePaintIcons, 2050f);
    }

    public void OnFacePaintSelect(string i)
    {
        // Face paint textures go into blusherTool, which OnFacePaintToolSelect has already pointed
        // at the facePaint layer.
        string s = "BBL1002/MakeUp/facepaint/facepaint_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, blusherTool));


        ShowMakeUpTool(ref m_CurTool, blusherTool, -60f, 0.7f);
    }

    /// <summary>
    /// Unlike the other categories, this one leaves hairColorIcons as they are.
    /// </summary>
    public void OnHairToolSelect(GameObject obj)
    {
        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        hairStyleIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in hairStyleIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        hairStyleIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        // Hair has no tool of its own. eyeshadowTool is pointed at both hair layers, painterCanvas
        // for hairHead and painterCanvas2 for hairBack, then parked at (200, -180) until
        // ShowMakeUpTool slides it in.
        MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = MakeUpController.Instance.view.girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
        MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = MakeUpController.Instance.view.girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();

        (eyeshadowTool.transform as RectTransform).anchoredPosition = new Vector2(200, -180);

        ShowSecSelect(hairStyleIcons, 850f);
    }

    public void OnHairSelect(string i)
    {
        // Example: hairIndex 2 with i = "5" loads BBL1002/MakeUp/2/hair_h_5.png for the head layer
        // and the matching hair_b_5.png for the back layer.
        string s = "BBL1002/MakeUp/" + MainRole.Instance.hairIndex + "/hair_h_" + i + ".png";

        LoadOrReplaceTex(s, (Texture t) =>
            {
                RenderTexturePainter painter = MakeUpController.Instance.view.girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
                // Each texture becomes the painter's source and is blitted over its render
                // texture, replacing whatever had been painted on that hair layer.
                painter.sourceTexture = t;
                Graphics.Blit(painter.sourceTexture, painter.renderTexture);
            });

        s = "BBL1002/MakeUp/" + MainRole.Instance.hairIndex + "/hair_b_" + i + ".png";

        LoadOrReplaceTex(s, (Texture t) =>
            {
                RenderTexturePainter painter = MakeUpController.Instance.view.girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
                painter.sourceTexture = t;
                Graphics.Blit(painter.sourceTexture, painter.renderTexture);
            });
    }

    public void CloseToggleByHairColor()
    {
        foreach (var item in hairColorIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }
    }


    #endregion

    #region 眼影
    public void OnShadowToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        eyeShadowIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in eyeShadowIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        eyeShadowIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        // Eye shadow paints a single layer. Clearing painterCanvas2 stops strokes from still
        // reaching hairBack after the hair category set it.
        MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = MakeUpController.Instance.view.girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>();
        MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = null;

        (eyeshadowTool.transform as RectTransform).anchoredPosition = new Vector2(200, -180);

        ShowSecSelect(eyeShadowIcons, 2050f);
    }

    public void OnShadowSelect(string i)
    {
        string s = "BBL1002/MakeUp/eyeshadow/eyeshadow_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, eyeshadowTool));


        // Eye shadow settles at x = -45 rather than the -60 used by most tools.
        ShowMakeUpTool(ref m_CurTool, eyeshadowTool, -45, 0.7f);
    }

    /// <summary>
    /// Parks the eye shadow tool at (200, 10), the height used in the close-up, before opening the
    /// DIY mode.
    /// </summary>
    public void OnDIYShadowToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();

        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);
        (eyeshadowTool.transform as RectTransform).anchoredPosition = new Vector2(200, 10);
        ShadowDiySecSelect();
    }

    void ShadowDiySecSelect()
    {
        // Shows the shadow DIY controls and hides the lipstick ones; LOrR and
        // CloseSpecialChangeMeum later use this to tell the two modes apart.
        foreach (var item in diyShadowObjList)
        {
            item.SetActive(true);
        }

        foreach (var item in diyLipstickList)
        {
            item.SetActive(false);
        }

        // The clone is placed at (-108, -2040) at scale 150. The callback runs once the clone
        // exists, so SelectSpecialChangeMeum, which returns early without a clone, can switch to
        // part 1.
        OpenSpecialSecMeum(new Vector3(-108f, -2040f, 0), new Vector3(150f, 150f, 1f), ()=>
            {
                SelectSpecialChangeMeum(eyeShadowDiyPart1Icons.gameObject);

                btn1.gameObject.SetActive(false);
                
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = null;
            });
    }

    public void OnDiyShadowSelect(string i)
    {
        // Example: diyShadowIndex 1 with i = "2" gives BBL1002/MakeUp/1diyshadow/shadow_2.png, so
        // the folder follows the part chosen in SelectSpecialChangeMeum.
        string s = "BBL1002/MakeUp/"+MainRole.Instance.diyShadowIndex + "diyshadow/shadow_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, eyeshadowTool));

        ShowMakeUpTool(ref m_CurTool, eyeshadowTool, 10, 0.7f);
    }
    #endregion

    #region 口红

    /// <summary>
    /// Moves the clone between local x = 180 and -108 over 1 s and disables the button until the
    /// move ends. Does nothing in lipstick DIY mode or without a clone.
    /// </summary>
    public void LOrR(Button LOrRbtn)
    {
        if (diyLipstickList[0].activeSelf)
        {
            return;
        }

        AudioManager.Instance.PlaySoundEffect("UI/Click", 1, 0f, true);

        if (targetTrans != null)
        {
            if (_left)
            {
                LOrRbtn.enabled = false;

                targetTrans.DOLocalMoveX(180, 1).OnComplete(() =>
                    {
                        _left = false;

                        LOrRbtn.enabled = true;
                    });
            }
            else
            {
                LOrRbtn.enabled = false;

                targetTrans.DOLocalMoveX(-108, 1).OnComplete(() =>
                    {
                        _left = true;

                        LOrRbtn.enabled = true;
                    });
            }
        }
    }

    /// <summary>
    /// One-way form of LOrR: moves the clone to 180 only when it is at -108, with no sound and no
    /// button locking.
    /// </summary>
    public void ToL()
    {
        if (targetTrans != null && _left)
        {
            targetTrans.DOLocalMoveX(180, 1).OnComplete(() =>
                {
                    _left = false;
                });
        }
    }

    public void OnLipstickToolSelect(GameObject obj)
    {
		hairColorIcons.gameObject.SetActive(false);

		HideTool();
        
        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        lipstickIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;

        foreach (var item in lipstickIcons.GetComponentsInChildren<Toggle>())
        {
            item.isOn = false;
        }

        lipstickIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;

        // Lipstick strokes go to the character's lipstick layer, and the tool is then parked at
        // (231, -180).
        MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas = MakeUpController.Instance.view.girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>();

        (lipstickTool.transform as RectTransform).anchoredPosition = new Vector2(231, -180);

        ShowSecSelect(lipstickIcons, 2050f);
    }

    public void OnLipstickSelect(string i)
    {
        string s = "BBL1002/MakeUp/lipstick/mouth_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, lipstickTool));


        ShowMakeUpTool(ref m_CurTool, lipstickTool, -60f, 0.7f);
    }

    public void OnDIYLipstickToolSelect(GameObject obj)
    {
        hairColorIcons.gameObject.SetActive(false);

        HideTool();
        
        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);

        (lipstickTool.transform as RectTransform).anchoredPosition = new Vector2(200, 10);

        // The lipstick tool has just been parked at (200, 10) for the close-up.
        LipstickDiySecSelect();
    }

    void LipstickDiySecSelect()
    {
        foreach (var item in diyShadowObjList)
        {
            item.SetActive(false);
        }

        foreach (var item in diyLipstickList)
        {
            item.SetActive(true);
        }

		// The lipstick close-up uses position (23, -2200) and scale 180. As in shadow mode, btn1
		// is hidden and part 1 is chosen once the clone exists.
		OpenSpecialSecMeum(new Vector3(23f, -2200f, 0), new Vector3(180f, 180f, 1f), () =>
            {
                btn1.gameObject.SetActive(false);

                SelectSpecialChangeMeum(lipstickDiyPart1Icons.gameObject);

                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas2 = null;
            });
    }

    public void OnDiyLipstickSelect(string i)
    {
        // Example: diylipstickIndex 2 with i = "1" gives
        // BBL1002/MakeUp/2diylipstick/lipstick_1.png.
        string s = "BBL1002/MakeUp/"+ MainRole.Instance.diylipstickIndex + "diylipstick/lipstick_" + i + ".png";

        StartCoroutine(ChangeToolSourceTex(s, lipstickTool));

        ShowMakeUpTool(ref m_CurTool, lipstickTool, 10, 0.7f);
    }
    #endregion

    #region 配饰
    public void OnHeadToolSelect(GameObject obj)
    {
		hairColorIcons.gameObject.SetActive(false);

		HideTool();
        
        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

        obj.SetActive(true);
		// Head wear and earrings reset their toggles the same way but set up no painting tool.
		headWearIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;
		foreach (var item in headWearIcons.GetComponentsInChildren<Toggle>())
		{
			item.isOn = false;
		}
		headWearIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;


        ShowSecSelect(headWearIcons, 2050f);
    }


    public void OnEaringToolSelect(GameObject obj)
    {
		hairColorIcons.gameObject.SetActive(false);

		HideTool();
        
        foreach (var item in selectObjList)
        {
            item.SetActive(false);
        }

		obj.SetActive(true);
		EaringIcons.GetComponent<ToggleGroup>().allowSwitchOff = true;
		foreach (var item in EaringIcons.GetComponentsInChildren<Toggle>())
		{
			item.isOn = false;
		}
		EaringIcons.GetComponent<ToggleGroup>().allowSwitchOff = false;


        ShowSecSelect(EaringIcons, 2550f);
    }
    #endregion

    #endregion

    #region 第二级菜单选项
    /// <summary>
    /// Assigns sr to the SpriteRenderer on the clone's child named name. Without a clone nothing
    /// happens; a missing child throws.
    /// </summary>
    public void SetCloneTransImg(Sprite sr, string name)
    {
        if (targetTrans != null)
        {
            targetTrans.Find(name).GetComponent<SpriteRenderer>().sprite = sr;
        }
    }



    #endregion

    #region 放大菜单

    /// <summary>
    /// pos and scale become the clone's local position and scale under the CaracterClone object,
    /// and cb runs after the clone is placed.
    /// </summary>
    void OpenSpecialSecMeum(Vector3 pos, Vector3 scale, Action cb = null)
    {
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button", 1, 0f, true);

        secSelectTrans.DOKill(false);

        // Everything else waits until the second-level list has slid to x = 432.
        secSelectTrans.DOAnchorPosX(432, 0.5f).OnComplete(() =>
            {
                // Any earlier clone is destroyed first, so only one clone exists at a time.
                if (targetTrans != null)
                {
                    DestroyImmediate(targetTrans.gameObject);
                    targetTrans = null;
                }

                // Clones the whole character so strokes in close-up land on the copy's painters,
                // which start from the character's canvases and hand them back on close. The
                // original is hidden while the clone is shown.
                targetTrans = Instantiate(MakeUpController.Instance.view.girlTrans);
                CopyCanvases(MakeUpController.Instance.view.girlTrans, targetTrans);

                // GameObject.Find only finds active objects, so this path must be active when the
                // close-up opens.
                Transform trans = GameObject.Find("/Canvas/FDOBj/bgImg/CaracterClone").transform;

                targetTrans.SetParent(trans);
                targetTrans.name = "CloneRole";

                targetTrans.localPosition = pos;
                targetTrans.localEulerAngles = Vector3.zero;
                targetTrans.localScale = scale;



                FDMask.gameObject.SetActive(true);

                MakeUpController.Instance.view.girlTrans.gameObject.SetActive(false);

                // Raising the background to sorting order 30 puts it in front of lower-ordered
                // sprites; the close handler sets it back to -1.
                GameObject.Find("/MakeUpView/BgObj/BgSpr").GetComponent<SpriteRenderer>().sortingOrder = 30;

                // Materials are swapped only after the 0.2 s grow finishes, while cb below runs
                // right away without waiting.
                FDObj.transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        targetSr.material = newMaterial;
                        targetImg.material = newMaterial;
                    });

                if (cb != null)
                {
                    cb();
                }
            });
    }

    /// <summary>
    /// For each painter under to, inactive ones included, calls Init and then blits in the render
    /// texture of the same-named direct child of from. Each painter in to must have a match that
    /// from.Find(painter.name) can locate, or the call throws.
    /// </summary>
    void CopyCanvases(Transform from, Transform to)
    {
        foreach (var painter in to.GetComponentsInChildren<RenderTexturePainter>(true))
        {
            painter.Init();
            Graphics.Blit(from.Find(painter.name).GetComponent<RenderTexturePainter>().renderTexture, painter.renderTexture);
        }
    }

    /// <summary>
    /// Switches the close-up to the part bar bar: hides the tool, records the DIY index, retargets
    /// the tool at the clone's matching layer, and swaps bar into fou4Content. Returns at once when
    /// no clone exists.
    /// </summary>
    public void SelectSpecialChangeMeum(GameObject bar)
    {
        

        HideTool();

        if (targetTrans == null)
        {
            return;
        }

        // Bars slide in from 1700 units up; lipstick part 3 slides in from 920.
        float height = 1700f;

        GameObject go = null;
           

        List<GameObject> goList = null;

        // The case labels are GameObject names. "EyeShadowDiy4Icons" sets only the indicator, so
        // the index and painter of the previously chosen part remain. Any unlisted name leaves go
        // null, and the final go.SetActive throws after the bar has been moved in.
        switch (bar.name)
        {
            case "EyeShadowDiy1Icons":
				MainRole.Instance.diyShadowIndex = 0;

                go = fou5ObjList[0];

                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = null;
                break;
            case "EyeShadowDiy2Icons":
				MainRole.Instance.diyShadowIndex = 1;


                go = fou5ObjList[1];
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = null;
                break;
            case "EyeShadowDiy3Icons":
				MainRole.Instance.diyShadowIndex = 2;
                go = fou5ObjList[2];
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = null;
                break;
            case "EyeShadowDiy4Icons":
                go = fou5ObjList[3];
                break;
            case "LipstickDiy1Icons":

				MainRole.Instance.diylipstickIndex = 0;
                // Lipstick indicators run out of list order: part 1 uses fou4ObjList[1] and part 2
                // uses fou4ObjList[0].
                go = fou4ObjList[1];
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas2 = null;

                break;
            case "LipstickDiy2Icons":
				MainRole.Instance.diylipstickIndex = 1;

                go = fou4ObjList[0];
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas2 = null;
                break;
            case "LipstickDiy3Icons":
                go = fou4ObjList[2];
				MainRole.Instance.diylipstickIndex = 2;
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas = targetTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>();
                MakeUpController.Instance.ui.lipstickTool.GetComponent<MakeupTool>().painterCanvas2 = null;
                height = 920f;
                break;

        }

        // Only child 0 is taken out, which keeps the content to one bar as long as bars enter only
        // through this method. The old bar is parented to this object, moved to (2000, 2000) and
        // deactivated. Choosing the same bar again moves it out and straight back in.
        if (fou4Content.childCount > 0)
        {
            RectTransform rect = fou4Content.GetChild(0) as RectTransform;
            rect.SetParent(transform);

            rect.anchoredPosition = new Vector2(2000, 2000);
            rect.gameObject.SetActive(false);

        }

        bar.gameObject.SetActive(true);
        bar.transform.SetParent(fou4Content);
        bar.transform.localScale = Vector3.one;

        // Size and position are both set to height, then the content tweens to (0, 0) over 1 s;
        // with 1700 it starts at y = 1700 and slides down into place.
        fou4Content.sizeDelta = new Vector2(0, height);
        fou4Content.anchoredPosition = new Vector2(0, height);

        fou4Content.DOKill(false);

        fou4Content.DOAnchorPos(Vector2.zero, 1);

        // A bar whose name contains "EyeShadow" uses fou5ObjList and any other bar uses
        // fou4ObjList. Every indicator in that list is hidden before go is shown.
        if (bar.name.Contains("EyeShadow"))
        {
            goList = fou5ObjList;
        }
        else
        {
            goList = fou4ObjList;
        }

        foreach (var item in goList)
        {
            item.SetActive(false);
        }

        go.SetActive(true);

    }

    /// <summary>
    /// Reverses OpenSpecialSecMeum. The clone is hidden at once. Once FDObj has shrunk to zero, the
    /// original character is shown again, the background drops back to sorting order -1, and the
    /// clone's canvases are copied into the original.
    /// </summary>
    public void CloseSpecialChangeMeum()
    {
        btn1.gameObject.SetActive(true);

        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button", 1, 0f, true);

        HideTool();

        targetSr.material = oldMaterial;
        targetImg.material = null;


        // Unlike the callback below, this call has no null check, so it expects a close-up to be
        // open.
        targetTrans.gameObject.SetActive(false);

        FDObj.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
            {
                FDMask.gameObject.SetActive(false);

                MakeUpController.Instance.view.girlTrans.gameObject.SetActive(true);

                GameObject.Find("/MakeUpView/BgObj/BgSpr").GetComponent<SpriteRenderer>().sortingOrder = -1;

                if (targetTrans != null)
                {
                    // The copy must run before DestroyImmediate; otherwise the strokes made in the
                    // close-up are lost with the clone.
                    CopyCanvases(targetTrans, MakeUpController.Instance.view.girlTrans);
                    DestroyImmediate(targetTrans.gameObject);
                    targetTrans = null;
                }

                // ps marks the end of eye shadow DIY and ps2 the end of lipstick DIY.
                if (diyShadowObjList[0].activeSelf)
                {
                    ps.Play();

                }
                else
                {
                    ps2.Play();

                }

                AudioManager.Instance.PlaySoundEffect("UI/particle", 1, 0f, true);
            });
    }



    #endregion
}
