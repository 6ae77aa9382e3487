/*
 * Gives scene views shared helpers built on DOTween tweens and coroutines: moving tools,
 * cross-fading backgrounds through a white sprite, loading StreamingAssets images, and turning
 * dragging on or off for tools by enabling or disabling their SpriteDrag and BoxCollider2D. The
 * finger and arrow transforms are shared hint pointers. Each Finger method kills the finger's
 * tweens before it starts its own. The looping variants chain rounds by starting a new coroutine
 * from a tween's OnComplete, so hiding a loop must both stop the coroutine and kill the tween.
 * DragListener and the Local helpers wire SpriteDrag events so that picking a tool locks the
 * others, plays pick and place sounds, hides hints and changes sorting order. Several paths call
 * StopAllCoroutines, which cancels every coroutine this component has started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CommonViewManager : MonoBehaviour
{
    /// <summary>
    /// Hint hand that the Finger methods move or pulse; DragListener also hides it when a drag
    /// begins, if it is assigned.
    /// </summary>
    public Transform finger;
    /// <summary>
    /// Pointer moved by SetArrowMove; it is hidden when a tool registered through DragListener ends
    /// a drag.
    /// </summary>
    public Transform arrow;
    // The hint round now running, so hiding the hint stops that very coroutine.
    IEnumerator fingerRoutine;
    /// <summary>
    /// Both are empty here and are meant to be overridden by derived views.
    /// </summary>
    public virtual void PreLoad()
    {
    }

    public virtual void StartUp()
    {
    }

        //工具飞进托盘
        public void ToolFly(Transform toolTrans, Vector3 targetPos, Action call = null)
        {
            // Killing first stops any earlier tween on this transform without completing it, so
            // that tween's callback never runs and only the new 1 s move drives the position.
            toolTrans.DOKill();
            toolTrans.DOLocalMove(targetPos, 1.0f).OnComplete(() =>
            {
                if (call != null)
                {
                    call();
                }
            });
        }

        //背景切换
        public void BgChangeAni(GameObject oldBgObj, GameObject newBgObj, SpriteRenderer whiteBg, Action call = null)
        {
            // Clicks stay blocked for the whole 2 s cross-fade: 1 s to white, the swap, then 1 s
            // back to clear.
            GameManager.Instance.canClick = false;
            // Starting from alpha 0 makes the fade-in always take the full second, even if whiteBg
            // was left visible.
            whiteBg.color = new Color(1, 1, 1, 0);
            whiteBg.DOFade(1.0f, 1.0f).OnComplete(() =>
            {
                // The swap happens while the white overlay is fully opaque, so the change of
                // background is hidden.
                oldBgObj.SetActive(false);
                newBgObj.SetActive(true);
                whiteBg.DOFade(0.0f, 1.0f).OnComplete(() =>
                {
                    // Clicks return only after the second fade, and call runs after that.
                    GameManager.Instance.canClick = true;
                    if (call != null)
                    {
                        call();
                    }
                });
            });
        }

        public void LoadOrReplaceTex(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
        {
            // The result arrives later through callBack: the texture on success, or null on a load
            // error.
            StartCoroutine(LoadTextureAndReplace(url, sr, callBack));
        }

        private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack)
        {
            // url is relative and is appended to ResManager.streamingAssetPath.
            var www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;

            // If the request is not done, no callback runs at all, neither a texture nor null.
            if (www.isDone)
            {
                if (www.error == null || www.error.Length == 0)
                {
                    var tex = www.textureNonReadable;
                    // Clamp keeps edge pixels from sampling the opposite side of the texture when
                    // it is drawn as a sprite.
                    tex.wrapMode = TextureWrapMode.Clamp;

                    if (sr)
                    {
                        // The sprite spans the whole texture with its pivot at the center and 100
                        // pixels per world unit, so a 200×100 texture becomes 2×1 units.
                        sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                    }

                    tex.name = url;
                    if (null != callBack)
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

            // Disposed on both the success and the error path, after the result has been handed
            // off.
            www.Dispose();
        }

        public void LoadOrReplaceSpr(string url, SpriteRenderer sr, Action<Sprite> callBack = null)
        {
            // Same as LoadOrReplaceTex, except that the callback gets the created Sprite instead
            // of the texture.
            StartCoroutine(LoadTextureAndReplaceSr(url, sr, callBack));
        }

        private IEnumerator LoadTextureAndReplaceSr(string url, SpriteRenderer sr, Action<Sprite> callBack)
        {
            var www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;

            if (www.isDone)
            {
                if (www.error == null || www.error.Length == 0)
                {
                    var tex = www.textureNonReadable;
                    tex.wrapMode = TextureWrapMode.Clamp;

                    // The sprite is built even when sr is missing, because the callback receives
                    // it.
                    var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                    if (sr)
                    {
                        sr.sprite = sprite;
                    }

                    tex.name = url;
                    if (null != callBack)
                    {
                        callBack(sprite);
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

        //时间触发
        public void AfterTime(float time, Action call = null)
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the call;
            // StopAllCoroutines on this component cancels it.
            StartCoroutine(DelayTimeBegin(time, call));
        }

        private IEnumerator DelayTimeBegin(float time, Action callBack)
        {
            yield return new WaitForSeconds(time);

            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// With isDrag true every sprite in the list is enabled, onlyOne included; with false every
        /// sprite but onlyOne is disabled and onlyOne is left as it was. Each sprite needs both a
        /// SpriteDrag and a BoxCollider2D.
        /// </summary>
        public void SetDragEnable(List<SpriteRenderer> sprList, SpriteRenderer onlyOne, bool isDrag)
        {
            foreach (var spr in sprList)
            {
                if (isDrag)
                {
                    spr.gameObject.GetComponent<SpriteDrag>().enabled = isDrag;
                    spr.gameObject.GetComponent<BoxCollider2D>().enabled = isDrag;
                }
                else
                {
                    if (spr!=onlyOne)
                    {
                        spr.gameObject.GetComponent<SpriteDrag>().enabled = isDrag;
                        spr.gameObject.GetComponent<BoxCollider2D>().enabled = isDrag;
                    }
                }
            }
        }

        public void LoadTex(string url, Action<Texture2D> callBack = null)
        {
            // Only loads: no renderer is touched, and the texture or null goes to callBack.
            StartCoroutine(LoadTexture(url, callBack));
        }

        private IEnumerator LoadTexture(string url, Action<Texture2D> callBack)
        {
            var www = new WWW(ResManager.streamingAssetPath + url);
            yield return www;

            if (www.isDone)
            {
                if (www.error == null || www.error.Length == 0)
                {
                    var tex = www.textureNonReadable;
                    tex.wrapMode = TextureWrapMode.Clamp;
                    tex.name = url;
                    if (null != callBack)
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

        //手势相关
        public void FingerPToPByOne(Vector3 fromPos, Vector3 toPos, bool isShow)
        {
            if (isShow)
            {
                // The finger is placed before it is activated, so it never shows for a frame at
                // its old position.
                finger.localPosition = fromPos;
                finger.gameObject.SetActive(true);
                finger.DOKill();
                // Infinite Restart loops: every 2 s the finger jumps back to fromPos and slides to
                // toPos again.
                finger.DOLocalMove(toPos, 2.0f).SetLoops(-1);
            }
            else
            {
                finger.DOKill();
                finger.gameObject.SetActive(false);
            }
        }

        public void FingerPToPByMore(List<Vector3> fromPosList, List<Vector3> toPosList, bool isShow)
        {
            if (isShow)
            {
                // Assigning fingerRoutine inside the call records the coroutine, so the hide
                // branch can stop it.
                StartCoroutine(fingerRoutine = FingerMore(fromPosList, toPosList));
            }
            else
            {
                if (fingerRoutine != null)
                {
                    // This stops a round that is still in its 0.1 s wait; a round already moving
                    // is ended by DOKill, which also keeps its OnComplete from starting the next
                    // round.
                    StopCoroutine(fingerRoutine);
                }
                finger.DOKill();
                finger.gameObject.SetActive(false);
            }
        }

        IEnumerator FingerMore(List<Vector3> fromPosList, List<Vector3> toPosList)
        {
            yield return new WaitForSeconds(0.1f);
            // Random.Range with int bounds excludes the upper bound, so index falls in 0..Count-1,
            // and the same index pairs fromPosList with toPosList.
            int index = UnityEngine.Random.Range(0, fromPosList.Count);
            if (finger != null && fromPosList!=null && fromPosList.Count>0 && index>=0 && index<fromPosList.Count)
            {
                finger.localPosition = fromPosList[index];
                finger.gameObject.SetActive(true);
                finger.DOKill();
                // If toPosList has no entry at index, the finger is shown without moving and no
                // further round starts.
                if (toPosList != null && toPosList.Count > 0 && index >= 0 && index < toPosList.Count)
                {
                    finger.DOLocalMove(toPosList[index], 2.0f).OnComplete(() =>
                    {
                        finger.gameObject.SetActive(false);
                        // Each round restarts itself when its tween completes and refreshes
                        // fingerRoutine, so the hint loops with a new random pair about every 2.1
                        // s (0.1 s wait plus a 2 s move).
                        StartCoroutine(fingerRoutine = FingerMore(fromPosList, toPosList));
                    });
                }
            }
        }
        
        public void FingerScaleByOne(Vector3 from, bool isShow)
        {
            if (isShow)
            {
                finger.localPosition = from;
                finger.localScale = Vector3.one;
                finger.gameObject.SetActive(true);
                finger.DOKill();
                // A Yoyo loop pulses the scale 1 → 0.8 → 1, with each half taking 0.5 s.
                finger.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                finger.DOKill();
                finger.gameObject.SetActive(false);
                // The scale is reset because the killed pulse can leave the finger anywhere
                // between 0.8 and 1.
                finger.localScale = Vector3.one;
            }
        }

        public void FingerScaleByMore(List<Vector3> fromPosList, bool isShow)
        {
            if (isShow)
            {
                // StopAllCoroutines ends every coroutine on this component, including any other
                // finger loop, pending AfterTime calls and image loads.
                StopAllCoroutines();
                StartCoroutine(FingerScaleMore(fromPosList));
            }
            else
            {
                StopAllCoroutines();
                finger.DOKill();
                finger.gameObject.SetActive(false);
                finger.localScale = Vector3.one;
            }
        }

        IEnumerator FingerScaleMore(List<Vector3> fromPosList)
        {
            yield return new WaitForSeconds(0.1f);
            // fromPosList must be non-empty, because with zero entries index 0 is out of range.
            int index = UnityEngine.Random.Range(0, fromPosList.Count);
            finger.localPosition = fromPosList[index];
            finger.gameObject.SetActive(true);
            finger.DOKill();
            finger.localScale = Vector3.one;
            // One round shrinks the finger to 0.8 over 1 s, grows it back over 1 s, hides it, then
            // restarts at a new random point after 0.1 s. The loop is not stored in fingerRoutine,
            // so only StopAllCoroutines together with DOKill ends it.
            finger.DOScale(Vector3.one * 0.8f, 1.0f).OnComplete(() =>
                {
                    finger.DOScale(Vector3.one, 1.0f).OnComplete(() =>
                    {
                        finger.gameObject.SetActive(false);
                        StartCoroutine(FingerScaleMore(fromPosList));
                    });
                }
            );
        }

        /// <summary>
        /// isShow defaults to false, so a call that leaves it out hides the finger.
        /// </summary>
        public void FingerPToPByOneMore(List<Vector3> fromPosList, Vector3 toPos, bool isShow = false)
        {
            if (isShow)
            {
                // Clears all other coroutines before starting, as FingerScaleByMore does.
                StopAllCoroutines();
                StartCoroutine(fingerRoutine = FingerByOneMore(fromPosList, toPos));
            }
            else
            {
                if (fingerRoutine != null)
                {
                    StopCoroutine(fingerRoutine);
                }
                finger.DOKill();
                finger.gameObject.SetActive(false);
            }
        }

        IEnumerator FingerByOneMore(List<Vector3> fromPosList, Vector3 toPos)
        {
            yield return new WaitForSeconds(0.1f);
            int index = UnityEngine.Random.Range(0, fromPosList.Count);
            finger.localPosition = fromPosList[index];
            finger.gameObject.SetActive(true);
            finger.DOKill();
            // Every round starts at a random point of fromPosList and ends at the same toPos after
            // 2 s, then chains the next round through fingerRoutine.
            finger.DOLocalMove(toPos, 2.0f).OnComplete(() =>
            {
                finger.gameObject.SetActive(false);
                StartCoroutine(fingerRoutine = FingerByOneMore(fromPosList, toPos));
            });
        }

        /// <summary>
        /// 设置箭头
        /// </summary>
        public void SetArrowMove(Vector3 rotatePos, Vector3 from, Vector3 to, bool isMoveShow = true)
        {
            // from is applied even when hiding, so the arrow's resting position is updated either
            // way.
            arrow.localPosition = from;
            if (isMoveShow)
            {
                // rotatePos is used as local Euler angles, not as a position.
                arrow.localEulerAngles = rotatePos;
                arrow.gameObject.SetActive(true);
                arrow.DOKill();
                // Endless yoyo between from and to, taking 0.5 s each way.
                arrow.DOLocalMove(to, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                arrow.DOKill();
                arrow.gameObject.SetActive(false);
            }
        }

        public void SetArrowMoveByTrans(Transform targetTrans, Vector3 rotatePos, Vector3 from, Vector3 to, bool isMoveShow = true)
        {
            // Same as SetArrowMove but for any transform, and the arrow field is left untouched.
            targetTrans.localPosition = from;
            if (isMoveShow)
            {
                targetTrans.localEulerAngles = rotatePos;
                targetTrans.gameObject.SetActive(true);
                targetTrans.DOKill();
                targetTrans.DOLocalMove(to, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                targetTrans.DOKill();
                targetTrans.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// 工具锁定
        /// </summary>
        public void LockTools(List<Transform> targetTransList)
        {
            if (targetTransList == null || targetTransList.Count <= 0)
            {
                return;
            }
            foreach (var trans in targetTransList)
            {
                if (trans != null)
                {
                    BoxCollider2D boxCollider2D = trans.GetComponent<BoxCollider2D>();
                    if (boxCollider2D != null)
                    {
                        boxCollider2D.enabled = false;
                    }

                    SpriteDrag drag = trans.GetComponent<SpriteDrag>();
                    if (drag != null)
                    {
                        drag.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// 工具解除锁定
        /// </summary>
        public void UnLockTools(List<Transform> targetTransList)
        {
            if (targetTransList == null || targetTransList.Count <= 0)
            {
                return;
            }

            foreach (var trans in targetTransList)
            {
                if (trans != null)
                {
                    BoxCollider2D boxCollider2D = trans.GetComponent<BoxCollider2D>();
                    if (boxCollider2D != null)
                    {
                        boxCollider2D.enabled = true;
                    }

                    SpriteDrag drag = trans.GetComponent<SpriteDrag>();
                    if (drag != null)
                    {
                        drag.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 单个工具解除锁定
        /// </summary>
        public void UnLockToolsOnlyOne(Transform targetTrans)
        {
            if (targetTrans == null)
            {
                return;
            }
            BoxCollider2D boxCollider2D = targetTrans.GetComponent<BoxCollider2D>();
            if (boxCollider2D != null)
            {
                boxCollider2D.enabled = true;
            }

            SpriteDrag drag = targetTrans.GetComponent<SpriteDrag>();
            if (drag != null)
            {
                drag.enabled = true;
            }
            
        }

        /// <summary>
        /// 除选中的工具外其它工具锁定
        /// </summary>
        public void LockToolsExceptOne(List<Transform> targetTransList, Transform targetTrans)
        {
            // If targetTrans is null, nothing is locked, even when the list holds tools.
            if (targetTrans == null)
            {
                return;
            }
            
            if (targetTransList == null || targetTransList.Count <= 0)
            {
                return;
            }
            
            foreach (var trans in targetTransList)
            {
                // The comparison is by reference, and targetTrans itself keeps whatever state it
                // already has.
                if (trans != null && trans!=targetTrans)
                {
                    BoxCollider2D boxCollider2D = trans.GetComponent<BoxCollider2D>();
                    if (boxCollider2D != null)
                    {
                        boxCollider2D.enabled = false;
                    }

                    SpriteDrag drag = trans.GetComponent<SpriteDrag>();
                    if (drag != null)
                    {
                        drag.enabled = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// 工具锁定
        /// </summary>
        public void LockToolsOnlyOne(Transform targetTrans)
        {
            if (targetTrans == null)
            {
                return;
            }
            BoxCollider2D boxCollider2D = targetTrans.GetComponent<BoxCollider2D>();
            if (boxCollider2D != null)
            {
                boxCollider2D.enabled = false;
            }

            SpriteDrag drag = targetTrans.GetComponent<SpriteDrag>();
            if (drag != null)
            {
                drag.enabled = false;
            }
        }

        public void DragListener(Transform targetTrans, Action  cb1=null, Action cb2 = null)
        {
            if (targetTrans==null)
            {
                return;
            }
            // Without a SpriteDrag on the target, no handlers are added and the callbacks never
            // run.
            SpriteDrag drag = targetTrans.GetComponent<SpriteDrag>();
            if (drag == null)
            {
                return;
            }

            // sr is looked up once here and captured by the handlers; it may be null.
            SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
            // Handlers are added with +=, so each call adds another set, and a repeated call runs
            // each callback and each sort change more than once.
            drag.OnBeginDragAction += (obj) =>
            {
                if(finger!=null){
                    // Picking up a tool ends every coroutine on this component, which also stops
                    // finger hint loops, and then hides the finger.
                    StopAllCoroutines();
                    finger.DOKill();
                    finger.gameObject.SetActive(false);
                }
                AudioManager.Instance.PlaySoundEffect("Tools/comm_pick", 1f, 0f, true);
                if (cb1!=null)
                {
                    cb1();
                }

                if (sr != null)
                {
                    // Raising sortingOrder by 3 draws the held tool above nearby sprites. Only
                    // OnTweenBackAction lowers it again, so a drag that ends without tweening back
                    // leaves it raised.
                    sr.sortingOrder += 3;
                }
            };

            drag.OnTweenBackAction += (obj) =>
            {
                if (cb2!=null)
                {
                    cb2();
                }
                if (sr != null)
                {
                    sr.sortingOrder -= 3;
                }
            };

            // Ending a drag hides the arrow hint and plays the place sound; sortingOrder is not
            // changed here.
            drag.OnEndDragAction += (obj) =>
            {
                if (arrow!=null)
                {
                    arrow.DOKill();
                    arrow.gameObject.SetActive(false);
                }

                AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f, 0f, true);
            };
        }

        public void ToolAddListener(Transform targetTrans, Action<Transform> cb)
        {
            if (targetTrans!=null)
            {
                SpriteDrag drag = targetTrans.GetComponent<SpriteDrag>();
                if (drag!=null)
                {
                    // Handlers stack as in DragListener; cb receives the transform of the object the
                    // drag reports.
                    drag.OnDragAction += (obj) =>
                    {
                        if (cb!=null)
                        {
                            cb(obj.transform);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// 工具和目标碰撞监听
        /// </summary>
        /// <param name="trans">工具</param>
        /// <param name="colliderTrans">目标区域</param>
        /// <param name="colliderName">目标区域碰撞体名字</param>
        /// <param name="trigger">碰撞到目标</param>
        public void ToolDoListener(Transform trans, Transform colliderTrans, string colliderName, ref bool trigger, ref Transform selectTrans)
        {
            // dir points from colliderTrans toward trans, and the ray starts at the tool's
            // position.
            var dir = (trans.position - colliderTrans.transform.position);
            var hits = Physics2D.RaycastAll(trans.position, dir);
            int state = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                // The match is by exact collider name, and the first match ends the scan; with no
                // hits, trigger is false and selectTrans is null.
                if (hits[i].collider.name.Equals(colliderName))
                {
                    state = 1;
                    break;
                }
            }

            trigger = state == 1;
            // On a match, selectTrans gets the tool itself.
            selectTrans = state == 1 ? trans : null;
        }
        
        /// <summary>
        /// 工具和目标碰撞监听(带去重)
        /// </summary>
        /// <param name="trans">工具</param>
        /// <param name="colliderTrans">目标区域</param>
        /// <param name="colliderName">目标区域碰撞体名字</param>
        /// <param name="trigger">碰撞到目标</param>
        public void ToolDoListenerByOnly(Transform trans, Transform colliderTrans, string colliderName, ref bool trigger, ref Transform selectTrans)
        {
            // A null target clears trigger but leaves selectTrans as it was.
            if (colliderTrans==null)
            {
                trigger = false;
                return;
            }
            var dir = (trans.position - colliderTrans.transform.position);
            var hits = Physics2D.RaycastAll(trans.position, dir);
            // Once selectTrans holds a target, later calls report false and keep it, so each
            // selection is reported only once until the caller resets selectTrans to null.
            if (selectTrans!=null)
            {
                trigger = false;
                return;
            }
            int state = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.name.Equals(colliderName))
                {
                    state = 1;
                    break;
                }
            }

            trigger = state == 1;
            // Unlike ToolDoListener, this stores the target, not the tool.
            selectTrans = state == 1 ? colliderTrans : null;
        }

        public void RemoveSdAndBc2d(Transform trans)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f, 0f, true);

            // Each component is disabled before Destroy so that it stops acting for the rest of
            // this frame, because Destroy takes effect only at the end of the frame.
            SpriteDrag drag = trans.GetComponent<SpriteDrag>();
            if (drag != null)
            {
                drag.enabled = false;
                Destroy(drag);
            }
            
            BoxCollider2D collider2D = trans.GetComponent<BoxCollider2D>();
            if (collider2D != null)
            {
                collider2D.enabled = false;
                Destroy(collider2D);
            }
        }
        
        /// <summary>
        /// 工具单次循环 （相同）
        /// </summary>
        public void LocalBySameList(List<Transform> targetTransList)
        {
            if (targetTransList == null || targetTransList.Count <= 0)
            {
                return;
            }

            // Each tool gets DragListener handlers: picking it up locks every other tool in the
            // list, and tweening back unlocks them all. A drop that does not tween back leaves the
            // others locked.
            foreach (var ts in targetTransList)
            {
                // A copy is kept for the lambdas, so each handler refers to its own tool.
                var current = ts;
                DragListener(current, () =>
                    {
                        LockToolsExceptOne(targetTransList, current);
                    },
                    () =>
                    {
                        UnLockTools(targetTransList);
                    });
            }
        }
        
        /// <summary>
        /// 工具单次循环 （不相同）
        /// </summary>
        public void LocalByDifOne(List<Transform> targetTransList, Transform targetTrans, Action cb1 = null, Action cb2 = null)
        {
            // With an empty list, targetTrans gets no handlers either.
            if (targetTransList == null || targetTransList.Count <= 0)
            {
                return;
            }
            // Only targetTrans gets listeners; cb1 runs before the others are locked, and cb2
            // runs on tween back without unlocking anything.
            DragListener(targetTrans, () =>
            {
                if (cb1!=null)
                {
                    cb1();
                }
                LockToolsExceptOne(targetTransList, targetTrans);
            },cb2);
        }

        public void LoadT2DReplaceFrame(string urlPath,Bones2D.Armature armature,string changeName,Action cb = null)
        {
            // Loads a Texture2D from StreamingAssets through ResManager; on a null result neither
            // the armature nor cb is touched.
            ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets,false), (t) =>
            {
                if (t != null)
                {
                    // Swaps the texture of the armature part named changeName through
                    // ChangeSpriteFrame, and cb runs only after that swap.
                    armature.ChangeSpriteFrame(changeName, t.texture, null, true);
                    if (cb!=null)
                    {
                        cb();
                    }
                }
            }, null);
        }
        
        
        /// <summary>
        /// Same load as LoadT2DReplaceFrame, but the texture goes through ChangeSpriteMesh instead
        /// of ChangeSpriteFrame.
        /// </summary>
        public void LoadTexture2DReplaceCloth(string urlPath,Bones2D.Armature armature,string changeName,Action cb = null)
        {
            ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets,false), (t) =>
            {
                if (t != null)
                {
                    armature.ChangeSpriteMesh(changeName, t.texture, null, true);
                    if (cb!=null)
                    {
                        cb();
                    }
                }
            }, null);
        }
}
