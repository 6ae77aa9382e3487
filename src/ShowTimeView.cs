/*
 * Builds the final showcase of the dressed character. It instantiates the character prefab named
 * by MainRole, shows only the chosen outfit, and applies every saved clothing, accessory and
 * make-up choice. PreLoad must run first because PreLoadCloth and PreLoadMakeUp both read
 * girlTrans, and PreLoadCloth also reads _dressObjList. Each sprite load targets a renderer on the
 * character, and most loads also pass a callback that copies the same sprite into one of the
 * public preview renderers. Several accessory slots also turn on a sibling object named "font"
 * beside their preview renderer, either when nothing is chosen or when the chosen path contains a
 * given substring.
 */
using System.Collections.Generic;
using NewAssets.Scripts.Utils;
using UnityEngine;

public class ShowTimeView : CommonViewManager
{
    private Transform girlTrans;
    /// <summary>
    /// Parallel to _dressObjList by index; it must have at least four entries, because PreLoadCloth
    /// indexes it for every dress index.
    /// </summary>
    [HideInInspector] public List<GameObject> showObjList;
    /// <summary>
    /// The four outfit roots dress1Obj to dress4Obj, added in PreLoad in that order so index i
    /// matches MainRole.Instance.dressIndex.
    /// </summary>
    private List<GameObject> _dressObjList;
    /// <summary>
    /// Preview renderers that each receive a copy of one loaded sprite through the callbacks in
    /// PreLoadCloth; their parents hold the "font" objects toggled there.
    /// </summary>
    [HideInInspector] public SpriteRenderer cSr;
    [HideInInspector] public SpriteRenderer pSr;
    [HideInInspector] public SpriteRenderer opSr1;
    [HideInInspector] public SpriteRenderer opSr2;
    [HideInInspector] public SpriteRenderer sSr;
    [HideInInspector] public SpriteRenderer spSr;
    [HideInInspector] public SpriteRenderer jSr;
    [HideInInspector] public SpriteRenderer bSr;
    [HideInInspector] public SpriteRenderer elSr;
    [HideInInspector] public SpriteRenderer erSr;
    [HideInInspector] public SpriteRenderer hSr;
    [HideInInspector] public SpriteRenderer hbSr;
    [HideInInspector] public SpriteRenderer nSr;
    [HideInInspector] public SpriteRenderer bagSr;
    [HideInInspector] public SpriteRenderer shSr;

    public override void PreLoad()
    {
        var girlResTrans = Resources.Load<Transform>(MainRole.Instance.roleAssetPath);
        if (girlResTrans != null)
        {
            girlTrans = Instantiate(girlResTrans);
            // The holder is found by absolute scene path, so a root object named ShowTimeView with
            // a CaracterObj child must exist.
            girlTrans.SetParent(GameObject.Find("/ShowTimeView/CaracterObj").transform);
            // Reset after parenting because SetParent keeps the world transform by default.
            girlTrans.localScale = Vector3.one;
            girlTrans.localPosition = Vector3.zero;
            _dressObjList = new List<GameObject>();
            _dressObjList.Add(girlTrans.Find("dress1Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress2Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress3Obj").gameObject);
            _dressObjList.Add(girlTrans.Find("dress4Obj").gameObject);
        }

        // Cloth goes first; both steps rely on girlTrans set above.
        PreLoadCloth();
        PreLoadMakeUp();
    }

    public override void StartUp()
    {
    }

    /// <summary>
    /// Copies each non-null make-up and hair texture from MainRole into the RenderTexturePainter on
    /// the matching child; a null texture leaves that painter's current source unchanged. The three
    /// diy eye shadow and three diy lipstick layers are set separately from the base eyeShadow and
    /// lipstick.
    /// </summary>
    private void PreLoadMakeUp()
    {
        if (MainRole.Instance.browTex != null)
            girlTrans.Find("brows").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.browTex;
        if (MainRole.Instance.blusherTex != null)
            girlTrans.Find("blusher").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.blusherTex;
        if (MainRole.Instance.eyeLashTex != null)
            girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLashTex;
        if (MainRole.Instance.eyeLineTex != null)
            girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLineTex;
        if (MainRole.Instance.facePaintTex != null)
            girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>().sourceTexture =
                MainRole.Instance.facePaintTex;
        if (MainRole.Instance.lipstickTex != null)
            girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickTex;
        if (MainRole.Instance.hairhTex != null)
            girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairhTex;
        if (MainRole.Instance.hairbTex != null)
            girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairbTex;
        if (MainRole.Instance.eyeShadowTex != null)
            girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowTex;
        if (MainRole.Instance.eyeShadowDiy1Tex != null)
            girlTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy1Tex;
        if (MainRole.Instance.eyeShadowDiy2Tex != null)
            girlTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy2Tex;
        if (MainRole.Instance.eyeShadowDiy3Tex != null)
            girlTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy3Tex;
        if (MainRole.Instance.lipstickDiy1Tex != null)
            girlTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy1Tex;
        if (MainRole.Instance.lipstickDiy2Tex != null)
            girlTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy2Tex;
        if (MainRole.Instance.lipstickDiy3Tex != null)
            girlTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy3Tex;
    }

    private void PreLoadCloth()
    {
        // Only the outfit at dressIndex stays active, in both lists. With dressIndex 2, dress3Obj
        // and showObjList[2] are on and the other three are off; an index outside 0 to 3 hides
        // them all.
        for (var i = 0; i < _dressObjList.Count; i++)
        {
            _dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
            showObjList[i].SetActive(i == MainRole.Instance.dressIndex);
        }

        // Top and bottom always load: an empty choice falls back to the default cloth_1 and
        // jeans_1 images, so outfit one always gets a top and bottom sprite.
        if (string.IsNullOrEmpty(MainRole.Instance.top))
        {
            LoadOrReplaceSpr("BBL1002/DressUp/cloth/cloth_1.png",
                girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(), sr => { cSr.sprite = sr; });
        }
        else
        {
            LoadOrReplaceSpr(MainRole.Instance.top, girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>(),
                sr => { cSr.sprite = sr; });
        }

        if (string.IsNullOrEmpty(MainRole.Instance.bottom))
        {
            LoadOrReplaceSpr("BBL1002/DressUp/jeans/jeans_1.png", girlTrans.Find("dress1Obj/bottom")
                    .GetComponent<SpriteRenderer>(),
                sr => { pSr.sprite = sr; });
        }
        else
        {
            LoadOrReplaceSpr(MainRole.Instance.bottom, girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>(),
                sr => { pSr.sprite = sr; });
        }

        // The remaining garments load only when chosen; an empty path leaves that renderer and its
        // preview as they were.
        if (!string.IsNullOrEmpty(MainRole.Instance.onePieces))
            LoadOrReplaceSpr(MainRole.Instance.onePieces, girlTrans.Find("dress2Obj/onePieces")
                    .GetComponent<SpriteRenderer>(),
                sr => { opSr1.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.oneBPieces))
            LoadOrReplaceSpr(MainRole.Instance.oneBPieces, girlTrans.Find("dress2Obj/oneBPieces")
                    .GetComponent<SpriteRenderer>(),
                sr => { opSr2.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.swim))
            LoadOrReplaceSpr(MainRole.Instance.swim, girlTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>(),
                sr => { sSr.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.sport))
            LoadOrReplaceSpr(MainRole.Instance.sport, girlTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>(),
                sr => { spSr.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.jacket))
        {
            // The jacket has a second layer: jacketjw goes to the jw child, and its sprite is also
            // copied to the spr2 child of the jacket preview.
            LoadOrReplaceSpr(MainRole.Instance.jacket, girlTrans.Find("jacket").GetComponent<SpriteRenderer>(),
                sr => { jSr.sprite = sr; });
            LoadOrReplaceSpr(MainRole.Instance.jacketjw, girlTrans.Find("jacket/jw").GetComponent<SpriteRenderer>(),
                sr => { jSr.transform.Find("spr2").GetComponent<SpriteRenderer>().sprite = sr; });
            // The font object beside the jacket preview is shown when the path contains "31" or
            // when no jacket is chosen; otherwise it is not touched here.
            if (MainRole.Instance.jacket.Contains("31"))
                jSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            jSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.headwear))
        {
            LoadOrReplaceSpr(MainRole.Instance.headwear, girlTrans.Find("headWear").GetComponent<SpriteRenderer>(),
                sr => { hSr.sprite = sr; });
            // Same pattern as the jacket, keyed on "17"; the necklace, bracelet and handbag below
            // also use "17", and the earring uses "22".
            if (MainRole.Instance.headwear.Contains("17"))
                hSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            hSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.headbwear))
            LoadOrReplaceSpr(MainRole.Instance.headbwear, girlTrans.Find("headBWear").GetComponent<SpriteRenderer>(),
                sr => { hbSr.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.earring))
        {
            // One earring sprite fills both ears: it loads into the left renderer, and the
            // callback copies it into the right one and into both previews.
            LoadOrReplaceSpr(MainRole.Instance.earring, girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), sr =>
            {
                girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
                erSr.sprite = sr;
                elSr.sprite = sr;
            });
            if (MainRole.Instance.earring.Contains("22"))
                elSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            elSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.shoes))
            LoadOrReplaceSpr(MainRole.Instance.shoes, girlTrans.Find("shoes").GetComponent<SpriteRenderer>(),
                sr => { shSr.sprite = sr; });

        if (!string.IsNullOrEmpty(MainRole.Instance.necklace))
        {
            LoadOrReplaceSpr(MainRole.Instance.necklace, girlTrans.Find("necklace").GetComponent<SpriteRenderer>(),
                sr => { nSr.sprite = sr; });
            if (MainRole.Instance.necklace.Contains("17"))
                nSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            nSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.bracelet))
        {
            LoadOrReplaceSpr(MainRole.Instance.bracelet, girlTrans.Find("bracelet").GetComponent<SpriteRenderer>(),
                sr => { bSr.sprite = sr; });
            if (MainRole.Instance.bracelet.Contains("17"))
                bSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            bSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(MainRole.Instance.handbag))
        {
            LoadOrReplaceSpr(MainRole.Instance.handbag, girlTrans.Find("bag").GetComponent<SpriteRenderer>(),
                sr => { bagSr.sprite = sr; });
            if (MainRole.Instance.handbag.Contains("17"))
                bagSr.transform.parent.Find("font").gameObject.SetActive(true);
        }
        else
        {
            bagSr.transform.parent.Find("font").gameObject.SetActive(true);
        }

        // The contact choice goes through LoadOrReplaceTex with a SpriteRenderer target rather
        // than LoadOrReplaceSpr, and the diy shadow load below passes no preview callback.
        if (!string.IsNullOrEmpty(MainRole.Instance.contact))
            LoadOrReplaceTex(MainRole.Instance.contact, girlTrans.Find("puplis").GetComponent<SpriteRenderer>());

        if (!string.IsNullOrEmpty(MainRole.Instance.diyShadow))
            LoadOrReplaceSpr(MainRole.Instance.diyShadow, girlTrans.Find("eyeShadowDiy4").GetComponent<SpriteRenderer>());
    }
}
