/*
 * Runs a dress-up screen whose state lives in MainRole.Instance, the single place the chosen look
 * is kept. PreLoad instantiates the character, shows the one outfit group picked by dressIndex,
 * and reapplies every saved sprite path and makeup texture. Each click handler builds a resource
 * path from a button name or an index and loads it into one SpriteRenderer through
 * LoadOrReplaceSpr or LoadOrReplaceTex. Its completion callback writes the path back, and for
 * outfits also dressIndex, so the next PreLoad restores the same look. Listeners registered while
 * the view is enabled turn vote, rank and yes/no messages into a white fade or a scene load.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DressUpView : CommonViewManager {
    public Transform girlTrans;

    public SpriteRenderer bgSr;
    public Material normalMaterial; //通常材质球
    public Material jacketMaterial; //正反面着色器
    public Material onejacketMaterial; //高光着色器
    private bool _sIsCloth;

    private int _pIndex;
    public bool isP;
    public ParticleSystem dressPs;

    /// <summary>
    /// Full-screen sprite that BgChangeByMiddle fades in and out. It stays inactive except while a
    /// fade is running.
    /// </summary>
    public SpriteRenderer whiteBg;

    /// <summary>
    /// Outfit groups in the order dress1Obj to dress4Obj, so a list index equals
    /// MainRole.Instance.dressIndex: 0 is top and bottom, 1 one-piece, 2 swim, 3 sport. The list
    /// starts empty, so every activation loop does nothing until PreLoad fills it.
    /// </summary>
    private List<GameObject> _dressObjList = new List<GameObject>();
    /// <summary>
    /// Objects switched off while ScreenPlayShow renders the camera, so they stay out of the
    /// captured image.
    /// </summary>
    public List<GameObject> UIList;

    public AudioClip bgMusic2;

    /// <summary>
    /// Set on the first StartUp. Later calls still run base.StartUp but skip the layout reset
    /// below.
    /// </summary>
    private bool _isStartUp;

    public bool _isPreLoad = true;

    public override void StartUp() {
        base.StartUp();
        if (_isStartUp) {
            return;
        }
        else {
            _isStartUp = true;
        }
        // Each tween is killed before its values are set, so a running tween cannot overwrite the
        // fixed positions written next.
        DressUpController.Instance.ui.firSelectTrans.DOKill();
        DressUpController.Instance.ui.firSelectTrans.SetAnchoredPosY(-363f);
        DressUpController.Instance.ui.firstContent.sizeDelta = new Vector2(1170f, 132f);
        DressUpController.Instance.ui.firstContent.anchoredPosition = new Vector2(-240f, 50f);
        DressUpController.Instance.ui.firstContent.DOKill();
        // Slides firstContent along x from -240 to 247 over one second, with y held at 50.
        DressUpController.Instance.ui.firstContent.DOAnchorPosX(247f, 1f).OnComplete(() => {
        });
    }

    /// <summary>
    /// Builds the character from MainRole.Instance.roleAssetPath under /DressUpView/CaracterObj. If
    /// that asset fails to load, nothing below runs and girlTrans keeps its inspector value, so
    /// every click handler uses that object, with no outfit groups to switch.
    /// </summary>
    public override void PreLoad() {
        // Resources.Load returns null when no Transform asset exists at the path, and Unity's bool
        // conversion of null then skips the whole block.
        var girlObj = Resources.Load<Transform>(MainRole.Instance.roleAssetPath);
        if (girlObj) {
            girlTrans = Instantiate(girlObj);
            // The leading slash makes Find match only a root object named DressUpView. If none
            // exists, Find returns null and reading .transform throws.
            girlTrans.SetParent(GameObject.Find("/DressUpView/CaracterObj").transform);
            // SetParent keeps the world position by default, so scale and local position are reset
            // to sit the character exactly on the parent's origin.
            girlTrans.localScale = Vector3.one;
            girlTrans.localPosition = Vector3.zero;

            // A fresh list drops groups from any earlier instance before the new ones are added.
            // Each Find must succeed, or reading .gameObject on null throws.
            _dressObjList = new List<GameObject>();
            _dressObjList.Add(girlTrans.Find("dress1Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress2Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress3Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress4Obj").gameObject);

            // PreLoadCloth runs first and needs the list filled above. For an empty top or bottom
            // it already draws the default sprite, but it does not record it.
            PreLoadCloth();
            PreLoadMakeUp();

            // PreLoadCloth skips an empty shoes path. OnShoesClick(1) loads shoes_1.png and stores
            // that path in its callback, so shoes are never left unset after PreLoad.
            if (string.IsNullOrEmpty(MainRole.Instance.shoes)) {
                OnShoesClick(1);
            }

            // Loads the same default as PreLoadCloth into the same renderer a second time. Only
            // this load's callback stores the path, so the default is saved into
            // MainRole.Instance.
            if (string.IsNullOrEmpty(MainRole.Instance.top)) {
                LoadOrReplaceSpr("BBL1002/DressUp/cloth/cloth_1.png", girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(), (sr) => {
                    MainRole.Instance.top = "BBL1002/DressUp/cloth/cloth_1.png";
                });
            }
            if (string.IsNullOrEmpty(MainRole.Instance.bottom)) {
                LoadOrReplaceSpr("BBL1002/DressUp/jeans/jeans_1.png", girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>(), (sr) => {
                    MainRole.Instance.bottom = "BBL1002/DressUp/jeans/jeans_1.png";
                });
            }
        }
    }

    /// <summary>
    /// Copies each saved, non-null makeup texture into the sourceTexture of the matching child's
    /// RenderTexturePainter. A null texture leaves that painter with its prefab value. Each child
    /// is looked up by name and must exist once its texture is set.
    /// </summary>
    private void PreLoadMakeUp() {
        if (MainRole.Instance.browTex != null) {
            girlTrans.Find("brows").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.browTex;
        }
        if (MainRole.Instance.blusherTex != null) {
            girlTrans.Find("blusher").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.blusherTex;
        }
        if (MainRole.Instance.eyeLashTex != null) {
            girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLashTex;
        }
        if (MainRole.Instance.eyeLineTex != null) {
            girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLineTex;
        }
        if (MainRole.Instance.facePaintTex != null) {
            girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.facePaintTex;
        }
        if (MainRole.Instance.lipstickTex != null) {
            girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickTex;
        }
        if (MainRole.Instance.hairhTex != null) {
            girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairhTex;
        }
        if (MainRole.Instance.hairbTex != null) {
            girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairbTex;
        }

        if (MainRole.Instance.eyeShadowTex != null) {
            girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowTex;
        }

        if (MainRole.Instance.eyeShadowDiy1Tex != null) {
            girlTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy1Tex;
        }
        if (MainRole.Instance.eyeShadowDiy2Tex != null) {
            girlTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy2Tex;
        }
        if (MainRole.Instance.eyeShadowDiy3Tex != null) {
            girlTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy3Tex;
        }

        if (MainRole.Instance.lipstickDiy1Tex != null) {
            girlTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy1Tex;
        }
        if (MainRole.Instance.lipstickDiy2Tex != null) {
            girlTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy2Tex;
        }
        if (MainRole.Instance.lipstickDiy3Tex != null) {
            girlTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy3Tex;
        }
    }

    /// <summary>
    /// Activation loop example: dressIndex 2 leaves only dress3Obj active. An index outside 0 to 3
    /// matches nothing and hides all four groups.
    /// </summary>
    private void PreLoadCloth() {
        for (int i = 0; i < _dressObjList.Count; i++) {
            _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
        }
        // Top and bottom always receive a sprite, falling back to cloth_1 and jeans_1. Every later
        // slot loads only when a path is saved and otherwise keeps its prefab sprite.
        if (string.IsNullOrEmpty(MainRole.Instance.top)) {
            LoadOrReplaceSpr("BBL1002/DressUp/cloth/cloth_1.png", girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>());
        }
        else {
            LoadOrReplaceSpr(MainRole.Instance.top, girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>());
        }
        if (string.IsNullOrEmpty(MainRole.Instance.bottom)) {
            LoadOrReplaceSpr("BBL1002/DressUp/jeans/jeans_1.png", girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>());
        }
        else {
            LoadOrReplaceSpr(MainRole.Instance.bottom, girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>());
        }

        // Both dress2Obj layers are loaded even when dressIndex selects another group. Switching
        // back to group 1 then shows them without a reload.
        if (!string.IsNullOrEmpty(MainRole.Instance.onePieces)) {
            LoadOrReplaceSpr(MainRole.Instance.onePieces, girlTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.oneBPieces)) {
            LoadOrReplaceSpr(MainRole.Instance.oneBPieces, girlTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>());
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.swim)) {
            LoadOrReplaceSpr(MainRole.Instance.swim, girlTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>());
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.sport)) {
            LoadOrReplaceSpr(MainRole.Instance.sport, girlTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>());
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.jacket)) {
            LoadOrReplaceSpr(MainRole.Instance.jacket, girlTrans.Find("jacket").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.jacketjw)) {
            LoadOrReplaceSpr(MainRole.Instance.jacketjw, girlTrans.Find("jacket/jw").GetComponent<SpriteRenderer>());
        }

        //前置帽
        if (!string.IsNullOrEmpty(MainRole.Instance.headwear)) {
            // Headwear and contact lenses go through LoadOrReplaceTex, and everything else goes
            // through LoadOrReplaceSpr. Every target is still a SpriteRenderer.
            LoadOrReplaceTex(MainRole.Instance.headwear, girlTrans.Find("headWear").GetComponent<SpriteRenderer>());
        }
        //后置帽
        if (!string.IsNullOrEmpty(MainRole.Instance.headbwear)) {
            LoadOrReplaceTex(MainRole.Instance.headbwear, girlTrans.Find("headBWear").GetComponent<SpriteRenderer>());
        }

        //耳饰
        if (!string.IsNullOrEmpty(MainRole.Instance.earring)) {
            // Only one earring path is saved. The callback copies the loaded sprite onto
            // earingRight, so both ears always match.
            LoadOrReplaceSpr(MainRole.Instance.earring, girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), sr => {
                girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
            });
        }
        //鞋子
        if (!string.IsNullOrEmpty(MainRole.Instance.shoes)) {
            LoadOrReplaceSpr(MainRole.Instance.shoes, girlTrans.Find("shoes").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.necklace)) {
            LoadOrReplaceSpr(MainRole.Instance.necklace, girlTrans.Find("necklace").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.bracelet)) {
            LoadOrReplaceSpr(MainRole.Instance.bracelet, girlTrans.Find("bracelet").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.handbag)) {
            LoadOrReplaceSpr(MainRole.Instance.handbag, girlTrans.Find("bag").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.contact)) {
            LoadOrReplaceTex(MainRole.Instance.contact, girlTrans.Find("puplis").GetComponent<SpriteRenderer>());
        }
        if (!string.IsNullOrEmpty(MainRole.Instance.diyShadow)) {
            LoadOrReplaceSpr(MainRole.Instance.diyShadow, girlTrans.Find("eyeShadowDiy4").GetComponent<SpriteRenderer>());
        }
    }

    /// <summary>
    /// The index is the text after the first underscore, for example "item_5" gives "5", which
    /// gives headwear_5.png and headwear_b_5.png. With no underscore IndexOf returns -1, so the
    /// whole name is used. Each path is stored in its own load's callback, so the two are recorded
    /// independently.
    /// </summary>
    public void OnHeadWearClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/headwear/headwear_" + index + ".png";
        var url1 = "BBL1002/DressUp/headwear/headwear_b_" + index + ".png";
        LoadOrReplaceTex(url, girlTrans.Find("headWear").GetComponent<SpriteRenderer>(), t2d => {
            MainRole.Instance.headwear = url;
        });
        LoadOrReplaceTex(url1, girlTrans.Find("headBWear").GetComponent<SpriteRenderer>(), t2d => {
            MainRole.Instance.headbwear = url1;
        });
    }

    /// <summary>
    /// Restores the fixed front and back pair numbered 17, storing each path when its own load
    /// completes.
    /// </summary>
    public void OnResetHeadWearClick() {
        LoadOrReplaceTex("BBL1002/DressUp/headwear/headwear_17.png", girlTrans.Find("headWear").GetComponent<SpriteRenderer>(), t2d => {
            MainRole.Instance.headwear = "BBL1002/DressUp/headwear/headwear_17.png";
        });
        LoadOrReplaceTex("BBL1002/DressUp/headwear/headwear_b_17.png", girlTrans.Find("headBWear").GetComponent<SpriteRenderer>(), t2d => {
            MainRole.Instance.headbwear = "BBL1002/DressUp/headwear/headwear_b_17.png";
        });
    }

    /// <summary>
    /// The same underscore rule as OnHeadWearClick picks the file. The loaded sprite goes to
    /// earingLeft directly and is copied to earingRight in the callback, before the path is saved.
    /// </summary>
    public void OnEaringClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/earring/earring_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), (sr) => {
            girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
            MainRole.Instance.earring = url;
        });
    }

    /// <summary>
    /// The callback sets both sides to the restored sprite and saves the single earring path.
    /// </summary>
    public void OnResetEaringClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/earring/earring_22.png", girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(),
            (sr) => {
                girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
                girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>().sprite = sr;
                MainRole.Instance.earring = "BBL1002/DressUp/earring/earring_22.png";
            });
    }

    /// <summary>
    /// Takes a numeric index rather than a button, for example 3 gives shoes_3.png. PreLoad calls
    /// it with 1 when no shoes are saved.
    /// </summary>
    public void OnShoesClick(int index) {
        var url = "BBL1002/DressUp/shoes/shoes_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("shoes").GetComponent<SpriteRenderer>(), (sr) => {
            MainRole.Instance.shoes = url;
        });
    }

    /// <summary>
    /// Restores shoes_1.png, the same default PreLoad applies.
    /// </summary>
    public void OnResetShoesClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/shoes/shoes_1.png", girlTrans.Find("shoes").GetComponent<SpriteRenderer>(),
            (sr) => {
                MainRole.Instance.shoes = "BBL1002/DressUp/shoes/shoes_1.png";
            });
    }

    /// <summary>
    /// The underscore suffix of the button name selects necklace_&lt;suffix&gt;.png. The path is
    /// stored only from the load callback.
    /// </summary>
    public void OnNeckLacesClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/necklace/necklace_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("necklace").GetComponent<SpriteRenderer>(), (sr) => {
            MainRole.Instance.necklace = url;
        });
    }

    public void OnResetNeckLacesClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/necklace/necklace_17.png", girlTrans.Find("necklace").GetComponent<SpriteRenderer>(),
            (sr) => {
                MainRole.Instance.necklace = "BBL1002/DressUp/necklace/necklace_17.png";
            });
    }

    /// <summary>
    /// Follows the necklace pattern for the bracelet child, storing the path on completion.
    /// </summary>
    public void OnBraceletsClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/bracelet/bracelet_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("bracelet").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.bracelet = url;
        });
    }

    public void OnResetBraceletsClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/bracelet/bracelet_17.png", girlTrans.Find("bracelet").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.bracelet = "BBL1002/DressUp/bracelet/bracelet_17.png";
        });
    }

    /// <summary>
    /// Same pattern for the bag child. The saved path goes into MainRole.Instance.handbag, which
    /// PreLoadCloth reads back.
    /// </summary>
    public void OnHandBagClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/bag/bag_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("bag").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.handbag = url;
        });
    }

    public void OnResetHandBagClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/bag/bag_17.png", girlTrans.Find("bag").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.handbag = "BBL1002/DressUp/bag/bag_17.png";
        });
    }

    /// <summary>
    /// Choosing a top forces dressIndex 0 and shows only dress1Obj, hiding the one-piece, swim and
    /// sport groups. The switch happens in the callback, after the new sprite is in place.
    /// </summary>
    public void OnTopClick(int index) {
        var url = "BBL1002/DressUp/cloth/cloth_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.top = url;
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Restores cloth_1 and, like OnTopClick, returns to group 0.
    /// </summary>
    public void OnResetTopClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/cloth/cloth_1.png", girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.top = "BBL1002/DressUp/cloth/cloth_1.png";
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Works like OnTopClick for the bottom layer. A bottom choice also selects group 0.
    /// </summary>
    public void OnBottomClick(int index) {
        var url = "BBL1002/DressUp/jeans/jeans_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.bottom = url;
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Restores jeans_1 and returns to group 0.
    /// </summary>
    public void OnResetBottomClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/jeans/jeans_1.png", girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.bottom = "BBL1002/DressUp/jeans/jeans_1.png";
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Loads a front and a back layer from the same suffix. Only the front's callback sets
    /// dressIndex 1 and switches groups, and the back's callback only stores its path.
    /// </summary>
    public void OnOnePiecesClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/dress/dress_" + index + ".png";
        var url2 = "BBL1002/DressUp/dress/dress_b_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.onePieces = url;
            MainRole.Instance.dressIndex = 1;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
        LoadOrReplaceSpr(url2, girlTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.oneBPieces = url2;
        });
    }

    /// <summary>
    /// Restores the pair numbered 31 but sets dressIndex 0. After this reset the top-and-bottom
    /// group is shown and dress2Obj is hidden.
    /// </summary>
    public void OnResetOnePiecesClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/dress/dress_31.png", girlTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.onePieces = "BBL1002/DressUp/dress/dress_31.png";
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
        LoadOrReplaceSpr("BBL1002/DressUp/dress/dress_b_31.png", girlTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.oneBPieces = "BBL1002/DressUp/dress/dress_b_31.png";
        });
    }

    /// <summary>
    /// A swimsuit choice sets dressIndex 2, so only dress3Obj stays active.
    /// </summary>
    public void OnSwimClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/swimsuit/swimsuit_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.swim = url;
            MainRole.Instance.dressIndex = 2;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Restores swimsuit_21 and sets dressIndex 0, showing the top-and-bottom group.
    /// </summary>
    public void OnResetSwimClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/swimsuit/swimsuit_21.png", girlTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.swim = "BBL1002/DressUp/swimsuit/swimsuit_21.png";
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// A sportswear choice sets dressIndex 3, so only dress4Obj stays active.
    /// </summary>
    public void OnSportClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/sportswear/sportswear_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.sport = url;
            MainRole.Instance.dressIndex = 3;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// Restores sportswear_17 and sets dressIndex 0, showing the top-and-bottom group.
    /// </summary>
    public void OnResetSportClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/sportswear/sportswear_17.png", girlTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.sport = "BBL1002/DressUp/sportswear/sportswear_17.png";
            MainRole.Instance.dressIndex = 0;
            for (int i = 0; i < _dressObjList.Count; i++) {
                _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            }
        });
    }

    /// <summary>
    /// The jacket sits outside the four outfit groups, so dressIndex is left unchanged and the
    /// jacket layers over whichever group is shown. Its child jw gets the coat_h_ image with the
    /// same suffix.
    /// </summary>
    public void OnJacketClick(GameObject ob) {
        var index = ob.name.Substring(ob.name.IndexOf("_") + 1);
        var url = "BBL1002/DressUp/coat/coat_" + index + ".png";
        LoadOrReplaceSpr(url, girlTrans.Find("jacket").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.jacket = url;
        });
        var url2 = "BBL1002/DressUp/coat/coat_h_" + index + ".png";
        LoadOrReplaceSpr(url2, girlTrans.Find("jacket/jw").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.jacketjw = url2;
        });
    }

    /// <summary>
    /// Restores the coat_31 and coat_h_31 pair without touching dressIndex.
    /// </summary>
    public void OnResetJacketClick() {
        LoadOrReplaceSpr("BBL1002/DressUp/coat/coat_31.png", girlTrans.Find("jacket").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.jacket = "BBL1002/DressUp/coat/coat_31.png";
        });
        LoadOrReplaceSpr("BBL1002/DressUp/coat/coat_h_31.png", girlTrans.Find("jacket/jw").GetComponent<SpriteRenderer>(), sr => {
            MainRole.Instance.jacketjw = "BBL1002/DressUp/coat/coat_h_31.png";
        });
    }

    /// <summary>
    /// Captures the scene without UI into MainRole.Instance.roleTex. roleTex must already exist and
    /// be at least Screen.width by Screen.height, because ReadPixels writes a full-screen rectangle
    /// at offset 0,0. The whole capture runs synchronously, so the hidden UI is back before the
    /// frame ends.
    /// </summary>
    public void ScreenPlayShow() {
        foreach (var ob in UIList) {
            ob.SetActive(false);
        }
        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height);
        // Marks the pooled texture's old contents as not needed, since the camera render
        // overwrites them.
        rt.DiscardContents();
        //指定渲染的相机，将相机的视野渲染到贴图上
        Camera camera = Camera.main;
        camera.targetTexture = rt;
        camera.Render();
        GL.Clear(true, true, Color.clear);       // 渲染图清空

        //激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        // ReadPixels reads from RenderTexture.active, which is why rt is made active first. Apply
        // then uploads the read pixels so the texture shows them.
        MainRole.Instance.roleTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        MainRole.Instance.roleTex.Apply();
        // Detach the camera and the active target before releasing rt. Otherwise rendering and
        // pixel reads would keep using a texture that has been given back to the pool.
        camera.targetTexture = null;
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        foreach (var ob in UIList) {
            ob.SetActive(true);
        }
    }

    /// <summary>
    /// Blocks clicks, fades whiteBg from transparent to white over one second, then runs call1
    /// while the screen is fully white. It then fades back over one second, re-enables clicks,
    /// hides whiteBg and runs call2. The sequence takes about two seconds, and both callbacks may
    /// be null.
    /// </summary>
    public void BgChangeByMiddle(Action call1 = null, Action call2 = null) {
        GameManager.Instance.canClick = false;
        whiteBg.gameObject.SetActive(true);
        whiteBg.color = new Color(1, 1, 1, 0);
        whiteBg.DOFade(1, 1f).OnComplete(() => {
            if (call1 != null) {
                call1();
            }
            whiteBg.DOFade(0, 1f).OnComplete(() => {
                GameManager.Instance.canClick = true;
                whiteBg.gameObject.SetActive(false);
                if (call2 != null) {
                    call2();
                }
            });
        });
    }

    /// <summary>
    /// Listeners are added on enable and removed on disable with the same handlers. A disabled view
    /// therefore ignores these messages, and re-enabling does not register twice.
    /// </summary>
    private void OnEnable() {
        Messenger.AddListener("GO_TO_MAKEUP_VOTE", GoToVote);
        Messenger.AddListener("GO_TO_MAKEUP_RANK", GotoRank);
        Messenger.AddListener("MAKEUP_YES", MakeUpYes);
        Messenger.AddListener("MAKEUP_NO", MakeUpNo);
    }

    private void OnDisable() {
        Messenger.RemoveListener("GO_TO_MAKEUP_VOTE", GoToVote);
        Messenger.RemoveListener("GO_TO_MAKEUP_RANK", GotoRank);
        Messenger.RemoveListener("MAKEUP_YES", MakeUpYes);
        Messenger.RemoveListener("MAKEUP_NO", MakeUpNo);
    }

    /// <summary>
    /// The vote alert is created at full white, so it appears behind the fade-out rather than
    /// popping in.
    /// </summary>
    private void GoToVote() {
        BgChangeByMiddle(() => {
            VoteMiddleByDressUp.CreateAlert().Show();
        });
    }

    /// <summary>
    /// Same pattern as GoToVote, with the rank alert shown at full white.
    /// </summary>
    private void GotoRank() {
        BgChangeByMiddle(() => {
            MyRank.CreateAlert().Show();
        });
    }

    /// <summary>
    /// Instantiates the Loading prefab from Resources and sets its target scene to ShowTime.
    /// </summary>
    private void MakeUpYes() {
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "ShowTime";
    }

    /// <summary>
    /// Instantiates the same Loading prefab but targets the DressUp scene instead.
    /// </summary>
    private void MakeUpNo() {
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "DressUp";
    }
}
