/*
 * Runs a dress-up voting screen. Two randomly dressed characters slide in from opposite sides, and
 * the player taps a like button, which turns on a progress light and replaces the pair; once the
 * last light is lit, a GO_TO_MAKEUP_VOTE event is dispatched and the screen closes. CreateAlert
 * instantiates the prefab under the Canvas, Awake builds the first pair, and Show resets the like
 * buttons and registers the close callback. Each character is a Resources prefab whose parts get
 * textures streamed from StreamingAssets by coroutines, so parts can change after the character is
 * scaled in. Every delay runs through AfterTime coroutines on this component, so pending steps
 * stop when its GameObject is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OneSdk;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using System;

public class VoteByDressUp : MonoBehaviour {

    public static VoteByDressUp instance;

    public Transform container;

    private Transform c1Trans;
    private Transform c2Trans;

    /// <summary>
    /// Invoked with true by OnClickClose and then cleared. Show adds to it, so several Show calls
    /// before one close stack their callbacks.
    /// </summary>
    public event Action<bool> OnCallBack;

    public Button likeBtn1, likeBtn2;

    /// <summary>
    /// Progress lights in order. Every entry but the last marks one like, and the last is lit only
    /// when the others are done. Each entry's parent must have a child named ps1 with a
    /// ParticleSystem.
    /// </summary>
    public List<GameObject> lightObjList;

    public Button nextBtn;

    void Awake()
    {
        ModuleManager.Instance.EnterModule("salon2.0_noncore_vote");
        // Awake runs during Instantiate, so the first pair starts building inside CreateAlert,
        // before Show is called.
        OnCreateTCaracter();
    }

    public void Show(Action<bool> callBack = null)
    {
        // Starts the like buttons hidden. OnCreateTCaracter grows them to 120 once the characters
        // finish sliding in.
        likeBtn1.transform.localScale = Vector3.zero;
        likeBtn2.transform.localScale = Vector3.zero;
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        // enabled doubles as the open flag that OnClickClose checks.
        enabled = true;
        OnCallBack += callBack;
        AudioManager.Instance.PlaySoundEffect("OTH/rate1");
    }

    public void OnClickClose(Action cb = null)
    {
        // The first call clears enabled, so later calls, such as a second Next, do nothing.
        // Disabling the behaviour does not stop its coroutines, so the delayed Destroy below still
        // runs.
        if (enabled)
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
            // Destruction waits 0.8 s while both callbacks below run at once, so callers see the
            // close before the object is gone.
            AfterTime(0.8f, () => { Destroy(gameObject); });
            if (cb != null)
            {
                cb();
            }
            if (OnCallBack != null)
            {
                OnCallBack(true);
            }
            // Cleared after the call, so callbacks added by Show fire at most once.
            OnCallBack = null;
        }
    }

    public static VoteByDressUp CreateAlert()
    {
        // Returns null when Resources has no prefab of that name. The instance's Awake has already
        // run by the time it is returned.
        RectTransform prefab = Resources.Load<RectTransform>("SSMuByDressUp");
        if (prefab)
        {
            RectTransform rt = Instantiate(prefab);
            // Needs an object tagged Canvas in the scene. Scale and position are reset after
            // parenting because SetParent keeps the world transform by default.
            rt.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rt.localScale = Vector3.one;
            rt.localPosition = Vector3.zero;
            return rt.GetComponent<VoteByDressUp>();
        }
        return null;
    }

    /// <summary>
    /// 创建对战的角色
    /// </summary>
    public void OnCreateTCaracter()
    {
        // Children named delete1 and delete2 are the current pair. OnCreateOCaracter gives new
        // characters those names, so the next call finds them.
        Transform d1Trans = transform.Find("delete1");
        Transform d2Trans = transform.Find("delete2");

        // Only delete1 decides the wait. With an existing pair, new characters are created after
        // the 1 s slide-out; on the first call, from Awake, they are created at once.
        float time = d1Trans == null ? 0f : 1f;

        if (d1Trans != null)
        {
            // Old characters leave toward the side the new ones enter from. They are then removed
            // immediately, so the later Find by name does not pick them up.
            d1Trans.DOLocalMoveX(600f, 1f).OnComplete(() =>
            {
                DestroyImmediate(d1Trans.gameObject);
            });
        }
        if(d2Trans != null)
        {
            d2Trans.DOLocalMoveX(-600f, 1f).OnComplete(() =>
            {
                DestroyImmediate(d2Trans.gameObject);
            });
        }
        // Timeline with an existing pair: slide-out runs 0–1 s, the new pair is created at 1 s,
        // slide-in runs 1.5–2.5 s and the like buttons grow 2.5–3 s. On the first call every step
        // starts 1 s earlier.
        AfterTime(time, () =>
        {
            // New characters start offscreen at the x the old ones left to, 600 on the right and
            // -600 on the left, with target scale 20.
            OnCreateOCaracter(c1Trans, new Vector3(600f, -12f, 0f), Vector3.one * 20f, "1");
            OnCreateOCaracter(c2Trans, new Vector3(-600f, -12f, 0f), Vector3.one * 20f, "2");
        });

        AfterTime(time + 0.5f, () =>
        {
            // Looked up again by name because the locals still point at the old characters. The
            // extra 0.5 s lets the creation above run first.
            d1Trans = transform.Find("delete1");
            d2Trans = transform.Find("delete2");

            AudioManager.Instance.PlaySoundEffect("OTH/Slide");
            // delete1 enters from the right to x=170 and delete2 from the left to x=-170. Each
            // like button grows only after its own character arrives.
            d1Trans.DOLocalMoveX(170f, 1f).OnComplete(() =>
            {
                likeBtn1.transform.DOScale(120f, 0.5f);
            });
            d2Trans.DOLocalMoveX(-170f, 1f).OnComplete(() =>
            {
                likeBtn2.transform.DOScale(120f, 0.5f);
            });
        });
    }

    public void OnLikeClick()
    {

        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // Both buttons are disabled so a tap during the animation is not counted twice.
        likeBtn1.enabled = false;
        likeBtn2.enabled = false;

        likeBtn1.transform.DOScale(0f, 0.5f);
        // Only the second button's shrink drives the next step; both tweens last 0.5 s.
        likeBtn2.transform.DOScale(0f, 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("OTH/Camera 1");

            // Finds the first unlit light and never checks the last entry; with 4 entries it
            // checks indices 0–2. If all of those are lit, showImgId stays 0.
            int showImgId = 0;
            for (int i = 0; i < lightObjList.Count - 1; i++)
            {
                if (!lightObjList[i].activeSelf)
                {
                    showImgId = i;
                    break;
                }
            }

            AudioManager.Instance.PlaySoundEffect("OTH/Star");
            lightObjList[showImgId].SetActive(true);
            lightObjList[showImgId].transform.parent.Find("ps1").GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            // Count-2 is the last progress light. With 4 entries, the third like lights index 2,
            // which also lights index 3 and moves on, so n entries take n-1 likes.
            if (showImgId == lightObjList.Count - 2)
            {
                AudioManager.Instance.PlaySoundEffect("OTH/Finish Melodic");

                lightObjList[lightObjList.Count - 1].SetActive(true);
                lightObjList[lightObjList.Count - 1].transform.parent.Find("ps1").GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                OnClickNext();
            }
            else
            {
                likeBtn1.enabled = true;
                likeBtn2.enabled = true;

                // Buttons are re-enabled at once, but they stay at scale 0 until the new pair
                // finishes sliding in.
                OnCreateTCaracter();
            }
        });
    }

    public void OnClickNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // All buttons are disabled so no taps land during the 0.8 s before destruction.
        nextBtn.enabled = false;
        likeBtn1.enabled = false;
        likeBtn2.enabled = false;

        // Dispatched before OnClickClose, so listeners run before the OnCallBack(true) callback.
        Messenger.DispatchEvent("GO_TO_MAKEUP_VOTE");

        OnClickClose();
    }


    /// <summary>
    /// The call is tied to this component's coroutine. If the GameObject is destroyed first, it
    /// never runs.
    /// </summary>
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

    // 创建其中一个默认角色
    void OnCreateOCaracter(Transform targetTrans, Vector3 pos, Vector3 scale, string deleteId)
    {
        // Integer Random.Range excludes the upper bound, so this picks p1–p4. The same holds for
        // every roll below; for example, Range(1, 13) gives 1–12.
        int random = UnityEngine.Random.Range(1, 5);
        string path = "p" + random;

        if (targetTrans != null)
        {
            Destroy(targetTrans.gameObject);
            targetTrans = null;
        }


        Transform rolePrefab = Resources.Load<Transform>(path);
        if (rolePrefab)
        {

            targetTrans = Instantiate<Transform>(rolePrefab);


            // Added under this object at scale 0, so it stays invisible while its textures start
            // loading. It is scaled to the target 0.05 s later.
            targetTrans.SetParent(transform);
            targetTrans.localScale = Vector3.zero;
            targetTrans.localPosition = pos;
            // The names delete1 and delete2 let OnCreateTCaracter find this character, first to
            // slide it in and later to remove it.
            targetTrans.name = "delete" + deleteId;

            //遍历换图层
            SpriteRenderer[] spriteRenderers = targetTrans.GetComponentsInChildren<SpriteRenderer>();
            // Moves every sprite and painter onto the UI sorting layer so the character draws with
            // the canvas.
            foreach(SpriteRenderer v in spriteRenderers)
            {
                v.sortingLayerName = "UI";
            }

            RenderTexturePainter[] painters = targetTrans.GetComponentsInChildren<RenderTexturePainter>();
            foreach(RenderTexturePainter v in painters)
            {
                v.sortingLayerName = "UI";
            }
           
        }
        else
        {
            // Without a prefab no character exists, so no textures are requested.
            return;
        }

        #region 加载角色配置
        //化妆
        int puplisRandom = UnityEngine.Random.Range(1, 13);
        // Each body prefab has its own pupil, eyelash and eyeline folders: p1 uses girl3 (the
        // default), p2 girl2, p3 girl4 and p4 girl1. The same random number is used whichever
        // folder is chosen.
        string puplisPath = "BBL1002/MakeUp/girl3_puplis/puplls_" + puplisRandom + ".png";
        if (path.Equals("p2"))
        {
            puplisPath = "BBL1002/MakeUp/girl2_puplis/puplls_" + puplisRandom + ".png";
        }
        if (path.Equals("p3"))
        {
            puplisPath = "BBL1002/MakeUp/girl4_puplis/puplls_" + puplisRandom + ".png";
        }
        if (path.Equals("p4"))
        {
            puplisPath = "BBL1002/MakeUp/girl1_puplis/puplls_" + puplisRandom + ".png";
        }
        // Needs a child named puplis with a SpriteRenderer. Every Find below likewise expects its
        // named child on the prefab.
        LoadOrReplaceTex(puplisPath, targetTrans.Find("puplis").GetComponent<SpriteRenderer>());

        //眉毛
        int browsRandom = UnityEngine.Random.Range(1, 13);
        string browsPath = "BBL1002/MakeUp/brows/brows_" + browsRandom + ".png";
        // Painter parts get the loaded texture as sourceTexture and are redrawn into their render
        // texture when it arrives. On a load error the callback gets null.
        LoadTex(browsPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("brows").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        }); 

        //睫毛
        int eyelashRandom = UnityEngine.Random.Range(1, 16);
        string eyelashPath = "BBL1002/MakeUp/girl3_eyelash/eyelash_" + eyelashRandom + ".png";
        if (path.Equals("p2"))
        {
            eyelashPath = "BBL1002/MakeUp/girl2_eyelash/eyelash_" + eyelashRandom + ".png";
        }
        if (path.Equals("p3"))
        {
            eyelashPath = "BBL1002/MakeUp/girl4_eyelash/eyelash_" + eyelashRandom + ".png";
        }
        if (path.Equals("p4"))
        {
            eyelashPath = "BBL1002/MakeUp/girl1_eyelash/eyelash_" + eyelashRandom + ".png";
        }
        LoadTex(eyelashPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("eyeLash").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        });

        //腮红
        int blusherRandom = UnityEngine.Random.Range(1, 16);
        string blusherPath = "BBL1002/MakeUp/blusher/blusher_" + blusherRandom + ".png";
        LoadTex(blusherPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("blusher").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        }); 

        //眼线
        int eyelineRandom = UnityEngine.Random.Range(1, 16);
        string eyelinePath = "BBL1002/MakeUp/girl3_eyeline/eyeline_" + eyelineRandom + ".png";
        if (path.Equals("p2"))
        {
            eyelinePath = "BBL1002/MakeUp/girl2_eyeline/eyeline_" + eyelineRandom + ".png";
        }
        if (path.Equals("p3"))
        {
            eyelinePath = "BBL1002/MakeUp/girl4_eyeline/eyeline_" + eyelineRandom + ".png";
        }
        if (path.Equals("p4"))
        {
            eyelinePath = "BBL1002/MakeUp/girl1_eyeline/eyeline_" + eyelineRandom + ".png";
        }
        LoadTex(eyelinePath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("eyeLine").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        });

        //发型
        int hairNumb = UnityEngine.Random.Range(0, 6);
        // hairNumb picks a folder 0–5 and hairRan a style 1–6. Front and back hair share both, so
        // the two halves match.
        int hairRan = UnityEngine.Random.Range(1, 7);
        string hairHeadPath = "BBL1002/MakeUp/" + hairNumb + "/hair_h_" + hairRan + ".png";
        LoadTex(hairHeadPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        });

        string hairBackPath = "BBL1002/MakeUp/" + hairNumb + "/hair_b_" + hairRan + ".png";
        LoadTex(hairBackPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        }); 

        //眼影
        int eyeshadowRandom = UnityEngine.Random.Range(1, 11);
        string eyeshadowPath = "BBL1002/MakeUp/eyeshadow/eyeshadow_" + eyeshadowRandom + ".png";
        LoadTex(eyeshadowPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        }); 

        //口红
        int lipstickRandom = UnityEngine.Random.Range(1, 17);
        string lipstickPath = "BBL1002/MakeUp/lipstick/mouth_" + lipstickRandom + ".png";
        LoadTex(lipstickPath, (t) =>
        {
            RenderTexturePainter rtp = targetTrans.Find("lipstick").GetComponent<RenderTexturePainter>();
            rtp.sourceTexture = t;
            RePainterDataNew(rtp);
        });

        //配饰
        //头箍
        int headWearRandom = UnityEngine.Random.Range(1, 17);
        string headWearPath = "BBL1002/DressUp/headwear/headwear_" + headWearRandom + ".png";
        LoadOrReplaceTex(headWearPath, targetTrans.Find("headWear").GetComponent<SpriteRenderer>());

        //后面的头箍
        string headBWearPath = "BBL1002/DressUp/headwear/headwear_b_" + headWearRandom + ".png";
        // Reuses headWearRandom so the back piece matches the front.
        LoadOrReplaceTex(headBWearPath, targetTrans.Find("headBWear").GetComponent<SpriteRenderer>());

        //耳环
        int earingRandom = UnityEngine.Random.Range(1, 21);
        string earingLPath = "BBL1002/DressUp/earring/earring_" + earingRandom + ".png";
        LoadOrReplaceTex(earingLPath, targetTrans.Find("earingLeft").GetComponent<SpriteRenderer>());

        // Both earrings use the same image.
        string earingRPath = "BBL1002/DressUp/earring/earring_" + earingRandom + ".png";
        LoadOrReplaceTex(earingRPath, targetTrans.Find("earingRight").GetComponent<SpriteRenderer>());

        //鞋子
        int shoesRandom = UnityEngine.Random.Range(1, 21);
        string shoesPath = "BBL1002/DressUp/shoes/shoes_" + shoesRandom + ".png";
        LoadOrReplaceTex(shoesPath, targetTrans.Find("shoes").GetComponent<SpriteRenderer>());

        //项链
        int necklaceRandom = UnityEngine.Random.Range(1, 17);
        string necklacePath = "BBL1002/DressUp/necklace/necklace_" + necklaceRandom + ".png";
        LoadOrReplaceTex(necklacePath, targetTrans.Find("necklace").GetComponent<SpriteRenderer>());

        //手链
        int braceletRandom = UnityEngine.Random.Range(1, 17);
        string braceletPath = "BBL1002/DressUp/bracelet/bracelet_" + braceletRandom + ".png";
        LoadOrReplaceTex(braceletPath, targetTrans.Find("bracelet").GetComponent<SpriteRenderer>());

        //包包
        int bagRandom = UnityEngine.Random.Range(1, 17);
        string bagPath = "BBL1002/DressUp/bag/bag_" + bagRandom + ".png";
        LoadOrReplaceTex(bagPath, targetTrans.Find("bag").GetComponent<SpriteRenderer>());

        //外套
        int coatRoll = UnityEngine.Random.Range(1, 11);
        // coatRoll is 1–10 and only 3, 6 and 9 pass, so about 3 in 10 characters get a coat. Its
        // jacket image and its jw image come from the same number.
        if (coatRoll % 3 == 0)
        {
            int coatRandom = UnityEngine.Random.Range(1, 31);
            string coatPath = "BBL1002/DressUp/coat/coat_" + coatRandom + ".png";
            LoadOrReplaceTex(coatPath, targetTrans.Find("jacket").GetComponent<SpriteRenderer>());

            string coatHPath = "BBL1002/DressUp/coat/coat_h_" + coatRandom + ".png";
            LoadOrReplaceTex(coatHPath, targetTrans.Find("jacket/jw").GetComponent<SpriteRenderer>());
        }


        //衣服
        int outfitGroup = UnityEngine.Random.Range(2, 6);
        // Picks one of four outfit types with equal chance, and each writes into its own dressNObj
        // child. The other outfit slots keep what the prefab has.
        switch (outfitGroup)
        {
            case 2:
                //运动套装
                int sportRandom = UnityEngine.Random.Range(1, 17);
                string sportPath = "BBL1002/DressUp/sportswear/sportswear_" + sportRandom + ".png";
                LoadOrReplaceTex(sportPath, targetTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>());

                break;
            case 3:
                //泳装
                int swimRandom = UnityEngine.Random.Range(1, 21);
                string swimPath = "BBL1002/DressUp/swimsuit/swimsuit_" + swimRandom + ".png";
                LoadOrReplaceTex(swimPath, targetTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>());

                break;
            case 4:
                //连衣裙
                int dressRandom = UnityEngine.Random.Range(1, 21);
                string dressFPath = "BBL1002/DressUp/dress/dress_" + dressRandom + ".png";
                LoadOrReplaceTex(dressFPath, targetTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>());
                string dressBPath = "BBL1002/DressUp/dress/dress_b_" + dressRandom + ".png";
                LoadOrReplaceTex(dressBPath, targetTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>());

                break;
            case 5:
                //牛仔套装
                int jeansRandom = UnityEngine.Random.Range(1, 31);
                string jeansPath = "BBL1002/DressUp/jeans/jeans_" + jeansRandom + ".png";
                LoadOrReplaceTex(jeansPath, targetTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>());
                // Jeans and top are rolled separately, so any of 30 bottoms can pair with any of
                // 30 tops.
                int clothRan = UnityEngine.Random.Range(1, 31);
                string clothPath = "BBL1002/DressUp/cloth/cloth_" + clothRan + ".png";
                LoadOrReplaceTex(clothPath, targetTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>());

                break;
        }

        // The character becomes visible 0.05 s after creation at the given scale. Loads still in
        // flight replace their parts after that.
        AfterTime(0.05f, () =>
        {
            targetTrans.localScale = scale;
        });

        #endregion
    }


    private void RePainterDataNew(RenderTexturePainter rtp)
    {
        // Copies the source texture into the painter's render texture, so it must run after
        // sourceTexture is set.
        Graphics.Blit(rtp.sourceTexture, rtp.renderTexture);
    }

    #region 加载替换拆分的小图
    /// <summary>
    /// Loads an image from StreamingAssets and makes it the renderer's sprite. callBack gets the
    /// texture, or null on error.
    /// </summary>
    public void LoadOrReplaceTex(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplace(url, sr, callBack));
    }

    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        // Reached only after the request finishes. Success means a null or empty error.
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Repeat;
                if (sr)
                {
                    // The sprite covers the whole texture with a centre pivot. A null renderer
                    // still loads the texture and passes it to the callback.
                    sr.sprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.one * 0.5f);
                }
                // The texture is named after its relative path.
                t.name = url;

                if (callBack != null)
                {
                    callBack(t);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        // Disposed on both paths, after the callback has run.
        www.Dispose();
    }


    /// <summary>
    /// Same load as LoadOrReplaceTex, but the texture goes only to the callback; OnCreateOCaracter
    /// uses it for RenderTexturePainter parts.
    /// </summary>
    public void LoadTex(string url, Action<Texture> callBack = null)
    {
        StartCoroutine(LoadTexture(url, callBack));
    }

    IEnumerator LoadTexture(string url, Action<Texture> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Repeat;
                t.name = url;
                if (callBack != null)
                {
                    callBack(t);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }
    #endregion
}
