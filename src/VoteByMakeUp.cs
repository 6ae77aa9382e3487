/*
 * Runs a head-to-head vote screen: two randomly dressed and made-up character models slide in from
 * opposite sides, each OnLikeClick lights one progress light, and a fresh pair replaces the old
 * one until the lights run out. CreateAlert puts the SSMu prefab under the Canvas, Awake builds
 * the first pair, and Show attaches the caller's callback. Each model is a random prefab plus
 * textures loaded asynchronously from streaming assets: makeup through render-texture painters,
 * clothing and accessories through sprite renderers. Old and new models are told apart only by the
 * child names delete1 and delete2, and timed coroutines from AfterTime order the swap. After the
 * last light, the screen dispatches GO_TO_MAKEUP_VOTE, fires the callback with true and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class VoteByMakeUp : MonoBehaviour
{
    public static VoteByMakeUp instance;
    public Transform container;

    private Transform c1Trans;
    private Transform c2Trans;
    /// <summary>
    /// Like buttons, kept at scale zero between rounds and grown to 120 once their model has slid
    /// into place.
    /// </summary>
    public Button likeBtn1;
    public Button likeBtn2;
    /// <summary>
    /// Progress lights, one per vote except the last. The parent of each light must hold a child
    /// named ps1 with a ParticleSystem. The last entry is only turned on together with the
    /// second-to-last, which ends the vote.
    /// </summary>
    public List<GameObject> lightObjList;
    public Button nextBtn;

    /// <summary>
    /// Invoked once with true when the screen closes, then cleared. Show adds to it, so several
    /// Show calls stack their handlers.
    /// </summary>
    public event Action<bool> OnCallBack;

    /// <summary>
    /// The first pair is built here, when the object wakes, whether or not Show is ever called.
    /// </summary>
    private void Awake()
    {
        ModuleManager.Instance.EnterModule("salon2.0_noncore_vote", false);
        OnCreateTCaracter();
    }

    public void Show(Action<bool> callBack = null)
    {
        // Hides the like buttons; the slide-in tween queued from Awake later scales them up to
        // 120.
        likeBtn1.transform.localScale = Vector3.zero;
        likeBtn2.transform.localScale = Vector3.zero;
        AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
        // enabled doubles as the open flag that OnClickClose checks.
        enabled = true;
        OnCallBack += callBack;
        AudioManager.Instance.PlaySoundEffect("OTH/rate1", 1f, 0, true);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnClickClose(Action cb = null)
    {
        // The enabled check turns a second close into a no-op, so the callbacks fire once and only
        // one delayed destroy is queued.
        if (enabled)
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/Lock On Button");
            // Disabling the component does not stop its coroutines, so this delayed destroy still
            // runs 0.8 s later.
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
    /// 创建界面
    /// </summary>
    public static VoteByMakeUp CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("SSMu");
        if (prefab)
        {
            RectTransform go = Instantiate(prefab);
            // Requires an object tagged Canvas. SetParent keeps the world transform by default, so
            // scale and local position are reset afterwards.
            go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
            return go.GetComponent<VoteByMakeUp>();
        }
        // Null when no SSMu prefab is found in Resources.
        return null;
    }

    /// <summary>
    /// Swaps in a new pair: any current pair (children named delete1 and delete2) slides out and is
    /// destroyed, then two new models are built off-screen and slide in.
    /// </summary>
    public void OnCreateTCaracter()
    {
        Transform delTrans1 = transform.Find("delete1");
        Transform delTrans2 = transform.Find("delete2");
        // Waits 1 s for the slide-out only when delete1 exists. On the first call both are absent,
        // so delTime is 0.
        float delTime = delTrans1 == null ? 0f : 1f;
        if (delTrans1 != null)
        {
            // Slides right to x 600 over 1 s. DestroyImmediate then removes it at once, so a later
            // Find by that name returns only the new model; delete2 mirrors this to the left.
            delTrans1.DOLocalMoveX(600, 1f).OnComplete(() =>
            {
                DestroyImmediate(delTrans1.gameObject);
            });
        }

        if (delTrans2 != null)
        {
            delTrans2.DOLocalMoveX(-600, 1f).OnComplete(() =>
            {
                DestroyImmediate(delTrans2.gameObject);
            });
        }

        // New models start at x 600 and -600, y -680, the same x the old ones slid out to. Model 1
        // is on the right, model 2 on the left.
        AfterTime(delTime, () =>
        {
            OnCreateOCaracter(c1Trans, new Vector3(600f, -680f, 0f), Vector3.one * 55f, "1");
            OnCreateOCaracter(c2Trans, new Vector3(-600f, -680f, 0f), Vector3.one * 55f, "2");
        });

        // The 0.5 s gap lets the new models exist before the names are looked up again. The
        // captured locals are re-read because they still point at the old models. Example on the
        // first call: models are built at 0 s, found at 0.5 s, in place at 1.5 s, and the buttons
        // are full size at 2 s.
        AfterTime(delTime + 0.5f, () =>
        {
            delTrans1 = transform.Find("delete1");
            delTrans2 = transform.Find("delete2");
            AudioManager.Instance.PlaySoundEffect("OTH/Slide", 1f, 0, true);
            // Slides in to x 180 and -160 over 1 s; each like button grows only after its own
            // model arrives.
            delTrans1.DOLocalMoveX(180, 1f).OnComplete(() =>
            {
                likeBtn1.transform.DOScale(120, 0.5f);
            });

            delTrans2.DOLocalMoveX(-160, 1f).OnComplete(() =>
            {
                likeBtn2.transform.DOScale(120, 0.5f);
            });
        });

    }

    /// <summary>
    /// Counts one vote: hides both like buttons and, once they have shrunk, lights the next
    /// progress light and either ends the vote or brings in a new pair.
    /// </summary>
    public void OnLikeClick()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // Disabling the Button components blocks further clicks until the round is set up again.
        likeBtn1.enabled = false;
        likeBtn2.enabled = false;
        likeBtn1.transform.DOScale(0f, 0.5f);
        // Both shrinks last 0.5 s, so hanging the callback on the second one runs it once, after
        // both are done.
        likeBtn2.transform.DOScale(0f, 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("OTH/Camera 1", 1f, 0, true);
            int index = 0;
            // Finds the first unlit light, skipping the last entry. Example with 5 lights: after
            // three votes, lights 0 to 2 are on, so index is 3. If every checked light is already
            // on, index stays 0.
            for (int i = 0; i < lightObjList.Count - 1; ++i)
            {
                if (!lightObjList[i].activeSelf)
                {
                    index = i;
                    break;
                }

            }
            AudioManager.Instance.PlaySoundEffect("OTH/Star",1f,0,true);
            lightObjList[index].SetActive(true);
            lightObjList[index].transform.parent.Find("ps1").GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            // An index of Count-2 is the final vote: with 5 lights, the fourth vote lights 3 and
            // the last one, 4, together. A list of n lights therefore takes n-1 votes.
            if (index == lightObjList.Count - 2)
            {
                AudioManager.Instance.PlaySoundEffect("OTH/Finish Melodic",1f,0,true);
                lightObjList[lightObjList.Count - 1].SetActive(true);
                lightObjList[lightObjList.Count - 1].transform.parent.Find("ps1").GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                // Ends the vote here; the buttons stay disabled and no new pair is created.
                OnClickNext();
                return;
            }
            // The buttons are re-enabled while still at scale zero and only become visible when
            // the new pair has slid in.
            likeBtn1.enabled = true;
            likeBtn2.enabled = true;
            OnCreateTCaracter();

        });
    }

    /// <summary>
    /// Dispatches GO_TO_MAKEUP_VOTE through Messenger before closing, so listeners get the event
    /// before OnCallBack fires.
    /// </summary>
    public void OnClickNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        // Keeps every button inert during the 0.8 s before the screen is destroyed.
        nextBtn.enabled = false;
        likeBtn1.enabled = false;
        likeBtn2.enabled = false;
        Messenger.DispatchEvent("GO_TO_MAKEUP_VOTE");
        OnClickClose();
    }

    /// <summary>
    /// 延迟执行
    /// </summary>
    /// <param name="time">延迟时间</param>
    /// <param name="call">延迟后的执行事件</param>
    public void AfterTime(float time, Action call = null)
    {
        // The coroutine belongs to this component. If the GameObject is destroyed or deactivated
        // first, the coroutine stops and the call never happens.
        StartCoroutine(DelayTimeBegin(time, call));
    }
    IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the call back.
        yield return new WaitForSeconds(time);

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Builds one random model: picks prefab p1 to p4, parents it here at pos with scale zero,
    /// names it delete plus deleteId, and starts async loads for every makeup and clothing layer.
    /// </summary>
    private void OnCreateOCaracter(Transform targetTrans, Vector3 pos, Vector3 scale, string deleteId)
    {
        // With int arguments, Range excludes the maximum, so this gives 1 to 4; the same holds for
        // every Range below, e.g. (1, 13) gives 1 to 12.
        int rIndex = UnityEngine.Random.Range(1, 5);
        string rName = "p" + rIndex;
        if (targetTrans != null)
        {
            Destroy(targetTrans.gameObject);
            targetTrans = null;
        }

        Transform rolePrefab = Resources.Load<Transform>(rName);
        if (rolePrefab)
        {
            targetTrans = Instantiate(rolePrefab);
            targetTrans.SetParent(transform);
            targetTrans.localScale = Vector3.zero;
            targetTrans.localPosition = pos;
            // OnCreateTCaracter later finds the model by this name, to slide it in and, next
            // round, out.
            targetTrans.name = "delete" + deleteId;
            // Every sprite and painter under the model is moved into the UI sorting layer.
            SpriteRenderer[] spriteRenderers = targetTrans.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spriteRenderers.Length; ++i)
            {
                spriteRenderers[i].sortingLayerName = "UI";
            }

            RenderTexturePainter[] painters = targetTrans.GetComponentsInChildren<RenderTexturePainter>();
            for (int i = 0; i < painters.Length; ++i)
            {
                painters[i].sortingLayerName = "UI";
            }
        }
        else
        {
            // Without the prefab nothing is built and no texture load starts.
            return;
        }
        int pupilIndex = UnityEngine.Random.Range(1, 13);
        // The pupil, eyelash and eyeline folders depend on the prefab: p1 keeps the girl3 default,
        // p2 uses girl2, p3 girl4 and p4 girl1.
        string url = "IXVITO1002/MakeUp/girl3_puplis/puplls_" + pupilIndex + ".png";
        if (rName.Equals("p2"))
            url = "IXVITO1002/MakeUp/girl2_puplis/puplls_" + pupilIndex + ".png";
        if (rName.Equals("p3"))
            url = "IXVITO1002/MakeUp/girl4_puplis/puplls_" + pupilIndex + ".png";
        if (rName.Equals("p4"))
            url = "IXVITO1002/MakeUp/girl1_puplis/puplls_" + pupilIndex + ".png";
        // Sprite layers load through LoadOrReplaceTex straight into the named child's
        // SpriteRenderer. Makeup layers below go through LoadTex and a painter.
        LoadOrReplaceTex(url, targetTrans.Find("puplis").GetComponent<SpriteRenderer>(), null);
        // Each painter layer stores the loaded texture as its source and blits it into its render
        // texture when the load finishes.
        LoadTex("IXVITO1002/MakeUp/brows/brows_" + UnityEngine.Random.Range(1, 13) + ".png", t =>
        {
            RenderTexturePainter rp = targetTrans.Find("brows").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        int eyelashIndex = UnityEngine.Random.Range(1, 16);
        string url2 = "IXVITO1002/MakeUp/girl3_eyelash/eyelash_" + eyelashIndex + ".png";
        if (rName.Equals("p2"))
            url2 = "IXVITO1002/MakeUp/girl2_eyelash/eyelash_" + eyelashIndex + ".png";
        if (rName.Equals("p3"))
            url2 = "IXVITO1002/MakeUp/girl4_eyelash/eyelash_" + eyelashIndex + ".png";
        if (rName.Equals("p4"))
            url2 = "IXVITO1002/MakeUp/girl1_eyelash/eyelash_" + eyelashIndex + ".png";

        Debug.LogError(url2 + "==========what");
        LoadTex(url2, t =>
        {
            RenderTexturePainter rp = targetTrans.Find("eyeLash").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        LoadTex("IXVITO1002/MakeUp/blusher/blusher_" + UnityEngine.Random.Range(1, 16) + ".png", t =>
        {
            RenderTexturePainter rp = targetTrans.Find("blusher").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });

        int eyelineIndex = UnityEngine.Random.Range(1, 16);
        string url3 = "IXVITO1002/MakeUp/girl3_eyeline/eyeline_" + eyelineIndex + ".png";
        if (rName.Equals("p2"))
            url3 = "IXVITO1002/MakeUp/girl2_eyeline/eyeline_" + eyelineIndex + ".png";
        if (rName.Equals("p3"))
            url3 = "IXVITO1002/MakeUp/girl4_eyeline/eyeline_" + eyelineIndex + ".png";
        if (rName.Equals("p4"))
            url3 = "IXVITO1002/MakeUp/girl1_eyeline/eyeline_" + eyelineIndex + ".png";
        LoadTex(url3, t =>
        {
            RenderTexturePainter rp = targetTrans.Find("eyeLine").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        // Hair folder 0 to 5 and image 1 to 6. The head and back layers share both indices, so
        // they come from the same hairstyle.
        int hairindex = UnityEngine.Random.Range(0, 6);
        int hairimgIndex = UnityEngine.Random.Range(1, 7);
        LoadTex("IXVITO1002/MakeUp/" + hairindex + "/hair_h_" + hairimgIndex + ".png", t =>
        { 
            RenderTexturePainter rp = targetTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        LoadTex("IXVITO1002/MakeUp/" + hairindex + "/hair_b_" + hairimgIndex + ".png", t =>
        {
            RenderTexturePainter rp = targetTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        LoadTex("IXVITO1002/MakeUp/eyeshadow/eyeshadow_" + UnityEngine.Random.Range(1, 11) + ".png", t =>
        {
            RenderTexturePainter rp = targetTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });
        LoadTex("IXVITO1002/MakeUp/lipstick/mouth_" + UnityEngine.Random.Range(1, 17) + ".png", t =>
        {
            RenderTexturePainter rp = targetTrans.Find("lipstick").GetComponent<RenderTexturePainter>();
            rp.sourceTexture = t;
            RePainterDataNew(rp);
        });


        // One earring index serves both ears, so they match.
        int earringIndex = UnityEngine.Random.Range(1, 21);

        LoadOrReplaceTex("IXVITO1002/DressUp/earring/earring_" + earringIndex + ".png", targetTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), null);
        LoadOrReplaceTex("IXVITO1002/DressUp/earring/earring_" + earringIndex + ".png", targetTrans.Find("earingRight").GetComponent<SpriteRenderer>(), null);


        LoadOrReplaceTex("IXVITO1002/DressUp/shoes/shoes_" + UnityEngine.Random.Range(1, 21) + ".png", targetTrans.Find("shoes").GetComponent<SpriteRenderer>(), null);
        LoadOrReplaceTex("IXVITO1002/DressUp/necklace/necklace_" + UnityEngine.Random.Range(1, 17) + ".png", targetTrans.Find("necklace").GetComponent<SpriteRenderer>(), null);
        LoadOrReplaceTex("IXVITO1002/DressUp/bracelet/bracelet_" + UnityEngine.Random.Range(1, 17) + ".png", targetTrans.Find("bracelet").GetComponent<SpriteRenderer>(), null);
        LoadOrReplaceTex("IXVITO1002/DressUp/bag/bag_" + UnityEngine.Random.Range(1, 17) + ".png", targetTrans.Find("bag").GetComponent<SpriteRenderer>(), null);

        int coatRoll = UnityEngine.Random.Range(1, 11);
        // coatRoll is 1..10 and only 3, 6 and 9 pass, so about 3 in 10 models get a coat. The coat
        // and its "_h" layer share the index.
        if ((coatRoll % 3) == 0)
        {

            int jacketIndex = UnityEngine.Random.Range(1, 31);
            LoadOrReplaceTex("IXVITO1002/DressUp/coat/coat_" + jacketIndex + ".png", targetTrans.Find("jacket").GetComponent<SpriteRenderer>(), null);
            LoadOrReplaceTex("IXVITO1002/DressUp/coat/coat_h_" + jacketIndex + ".png", targetTrans.Find("jacket/jw").GetComponent<SpriteRenderer>(), null);

        }

        // Picks exactly one outfit group from 2..5. The dress front and back share onePieceIndex so
        // they match.
        int outfitGroup = UnityEngine.Random.Range(2, 6);
        switch (outfitGroup)
        {
            case 2:
                LoadOrReplaceTex("IXVITO1002/DressUp/sportswear/sportswear_" + UnityEngine.Random.Range(1, 17) + ".png", targetTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>(), null);
                break;
            case 3:
                LoadOrReplaceTex("IXVITO1002/DressUp/swimsuit/swimsuit_" + UnityEngine.Random.Range(1, 21) + ".png", targetTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>(), null);
                break;
            case 4:
                int onePieceIndex = UnityEngine.Random.Range(1, 21);
                LoadOrReplaceTex("IXVITO1002/DressUp/dress/dress_" + onePieceIndex + ".png", targetTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>(), null);
                LoadOrReplaceTex("IXVITO1002/DressUp/dress/dress_b_" + onePieceIndex + ".png", targetTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>(), null);
                break;
            case 5:
                LoadOrReplaceTex("IXVITO1002/DressUp/jeans/jeans_" + UnityEngine.Random.Range(1, 31) + ".png", targetTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>(), null);
                LoadOrReplaceTex("IXVITO1002/DressUp/cloth/cloth_" + UnityEngine.Random.Range(1, 31) + ".png", targetTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(), null);
                break;
        }
        // The model stays at scale zero for 0.05 s, then appears at the requested scale (55 from
        // OnCreateTCaracter). Textures still loading swap in when they arrive.
        AfterTime(0.05f, () =>
        {
            targetTrans.localScale = scale;
        });
    }

    /// <summary>
    /// Copies the painter's sourceTexture into its renderTexture with Graphics.Blit, so the render
    /// target starts from the newly loaded image.
    /// </summary>
    private void RePainterDataNew(RenderTexturePainter rtp)
    {
        Graphics.Blit(rtp.sourceTexture, rtp.renderTexture);
    }


    /// <summary>
    /// Returns at once. The load runs as a coroutine on this component and, on success, puts the
    /// texture on sr as a sprite.
    /// </summary>
    public void LoadOrReplaceTex(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplace(url, sr, callBack));
    }

    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack)
    {
        // url is appended to ResManager.streamingAssetPath with no separator added, so it is a
        // path relative to that base.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // A null or empty error means success.
            if (www.error == null || www.error.Length == 0)
            {
                var tex = www.textureNonReadable;
                // Clamp stops edge pixels from sampling the opposite side of the texture.
                tex.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                {
                    // The sprite covers the whole texture with a centred pivot at 100 pixels per
                    // unit, e.g. a 200 by 400 image is 2 by 4 units.
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100.0f);
                }
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                // On error, sr keeps its previous sprite and the callback gets null.
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        // The WWW object is disposed whether or not the load succeeded.
        www.Dispose();
    }

    /// <summary>
    /// The same load as LoadOrReplaceTex but without a sprite: the callback decides where the
    /// texture goes, and it gets null on error.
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
                var tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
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
}
