/*
 * Sets up a makeup screen around a character prefab whose path comes from the shared MainRole
 * state. PreLoad creates the character and links the brow, eyelash, eyeline and eyeshadow tools to
 * its paint layers. It then loads the saved makeup textures into those layers and initialises each
 * one, then restores the saved outfit and accessories. After setup, click handlers reset paint
 * layers, swap hair, pupils and accessories, and write each choice back to MainRole once its load
 * finishes. ScreenPlayShow copies the camera view into MainRole's role textures, and message
 * listeners drive fade transitions to the vote and rank alerts or reload a scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeUpView : CommonViewManager
{
	#region Component

	/// <summary>
	/// Root of the instantiated character, assigned in PreLoad; every handler below looks up its
	/// layers by child path under it, so none of them work before PreLoad has succeeded.
	/// </summary>
	public Transform girlTrans;

	/// <summary>
	/// One painter per makeup layer, cached in PreLoad and passed by ref to InitSaveData, which
	/// initialises each one and ties it to its MainRole texture field.
	/// </summary>
	private RenderTexturePainter _hairhRtp;
	private RenderTexturePainter _browRtp;
	private RenderTexturePainter _eyeShadowRtp;
	private RenderTexturePainter _eyeShadowDiyPart1Rtp;
	private RenderTexturePainter _eyeShadowDiyPart2Rtp;
	private RenderTexturePainter _eyeShadowDiyPart3Rtp;
	private RenderTexturePainter _eyeLineRtp;
	private RenderTexturePainter _eyeLashRtp;
	private RenderTexturePainter _blusherRtp;
	private RenderTexturePainter _facePaintRtp;
	private RenderTexturePainter _lipstickRtp;
	private RenderTexturePainter _lipstickDiyPart1Rtp;
	private RenderTexturePainter _lipstickDiyPart2Rtp;
	private RenderTexturePainter _lipstickDiyPart3Rtp;
	private RenderTexturePainter _lipstickFinishRtp;
	private RenderTexturePainter _hairbRtp;

	/// <summary>
	/// Parallel lists indexed by hair style: entry i of each list is the front and back texture for
	/// the same style, so hairBackTexList must be at least as long as hairHeadTexList.
	/// </summary>
	public List<Texture> hairHeadTexList;
	public List<Texture> hairBackTexList;

	public Material normalMaterial;
	public Material jacketMaterial;
	public Material onejacketMaterial;

	/// <summary>
	/// Objects hidden while ScreenPlayShow renders the camera, so they are left out of the captured
	/// role image, and shown again afterwards.
	/// </summary>
	public List<GameObject> UIList;

	/// <summary>
	/// Full-screen overlay that BgChangeByMiddle fades in and out to cover a change of view.
	/// </summary>
	public SpriteRenderer whiteBg;
	#endregion

	/// <summary>
	/// The four outfit roots dress1Obj to dress4Obj; a list position matches a MainRole.dressIndex
	/// value, so PreLoadCloth shows only the chosen outfit.
	/// </summary>
	private List<GameObject> _dressObjList;

	/// <summary>
	/// Guards the one-time layout and hair animation in StartUp; the base StartUp still runs on
	/// every call.
	/// </summary>
	private bool _isStartUp;

	private int _pIndex;
	public ParticleSystem dressPs;

	public override void StartUp()
	{
		// The base class runs before the guard, so its setup is repeated even when this view has
		// already started.
		base.StartUp();

		if (_isStartUp) {
			return;
		}

		_isStartUp = true;
		
		// Any running tween is killed before the positions are set, so an old animation cannot
		// overwrite the new layout.
		MakeUpController.Instance.ui.firSelectTrans.DOKill();
		MakeUpController.Instance.ui.firSelectTrans.SetAnchoredPosY(-363f);

		MakeUpController.Instance.ui.firstContent.sizeDelta = new Vector2(1284f, 132f);
		MakeUpController.Instance.ui.firstContent.anchoredPosition = new Vector2(-294.5f, 50f);
		MakeUpController.Instance.ui.firstContent.DOKill();
		// The content slides to x 300 over one second, and only then does OnHairClick(0) apply the
		// first hair style, so the default hair appears as the slide ends.
		MakeUpController.Instance.ui.firstContent.DOAnchorPosX(300, 1f).OnComplete(delegate { OnHairClick(0); });
	}

	public override void PreLoad()
	{
		// The role's asset path picks the prefab; if the load returns nothing, the whole setup is
		// skipped and girlTrans stays unset.
		var girlPrefab = Resources.Load<Transform>(MainRole.Instance.roleAssetPath);
		
		if (girlPrefab) {
			
			girlTrans = Instantiate(girlPrefab);
			// The parent is found by absolute scene path, so the scene must contain
			// /MakeUpView/CaracterObj or this line throws.
			girlTrans.SetParent(GameObject.Find("/MakeUpView/CaracterObj").transform);
			girlTrans.localScale = Vector3.one;
			girlTrans.localPosition = Vector3.zero;
			_dressObjList = new List<GameObject>();
			_dressObjList.Add(girlTrans.Find("dress1Obj").gameObject);
			_dressObjList.Add(girlTrans.Find("dress2Obj").gameObject);
			_dressObjList.Add(girlTrans.Find("dress3Obj").gameObject);
			_dressObjList.Add(girlTrans.Find("dress4Obj").gameObject);
			
			// Each tool gets the painter it draws into; the eyeshadow tool gets the hair front
			// painter as its first canvas and the hair back painter as its second.
			MakeUpController.Instance.ui.browTool.GetComponent<MakeupTool>().painterCanvas = girlTrans.Find("brows").GetComponent<RenderTexturePainter>();
			MakeUpController.Instance.ui.eyelashTool.GetComponent<MakeupTool>().painterCanvas = girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>();
			MakeUpController.Instance.ui.eyelineTool.GetComponent<MakeupTool>().painterCanvas = girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>();
			MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas = girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
			MakeUpController.Instance.ui.eyeshadowTool.GetComponent<MakeupTool>().painterCanvas2 = girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
			// Saved textures must become painter sources before PreSetByMakeUp calls Init, so each
			// layer starts from the saved makeup rather than the prefab's default.
			PreLoadMakeUp();
			_browRtp = girlTrans.Find("brows").GetComponent<RenderTexturePainter>();
			_blusherRtp = girlTrans.Find("blusher").GetComponent<RenderTexturePainter>();
			_eyeLashRtp = girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>();
			_eyeLineRtp = girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>();
			_facePaintRtp = girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>();
			_lipstickRtp = girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>();
			_lipstickDiyPart1Rtp = girlTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>();
			_lipstickDiyPart2Rtp = girlTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>();
			_lipstickDiyPart3Rtp = girlTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>();
			_hairhRtp = girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
			_hairbRtp = girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
			_eyeShadowRtp = girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>();
			_eyeShadowDiyPart1Rtp = girlTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>();
			_eyeShadowDiyPart2Rtp = girlTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>();
			_eyeShadowDiyPart3Rtp = girlTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>();
			// This runs after PreLoadMakeUp and after every painter field is cached, because
			// InitSaveData uses both the sources and the fields.
			PreSetByMakeUp();
			PreLoadCloth();
		}
	}

	private void PreLoadMakeUp()
	{
        // Each layer is overwritten only when MainRole holds a saved texture; a null entry leaves
        // the prefab's own source texture as the starting image.
        if (MainRole.Instance.browTex != null)
        {
            girlTrans.Find("brows").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.browTex;
        }
        if (MainRole.Instance.blusherTex != null)
        {
            girlTrans.Find("blusher").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.blusherTex;
        }
        if (MainRole.Instance.eyeLashTex != null)
        {
            girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLashTex;
        }
        if (MainRole.Instance.eyeLineTex != null)
        {
            girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeLineTex;
        }
        if (MainRole.Instance.facePaintTex != null)
        {
            girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.facePaintTex;
        }
        if (MainRole.Instance.lipstickTex != null)
        {
            girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickTex;
        }
        if (MainRole.Instance.hairhTex != null)
        {
            girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairhTex;
        }
        if (MainRole.Instance.hairbTex != null)
        {
            girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.hairbTex;
        }
        if (MainRole.Instance.eyeShadowTex != null)
        {
            girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowTex;
        }
        if (MainRole.Instance.eyeShadowDiy1Tex != null)
        {
            girlTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy1Tex;
        }
        if (MainRole.Instance.eyeShadowDiy2Tex != null)
        {
            girlTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy2Tex;
        }
        if (MainRole.Instance.eyeShadowDiy3Tex != null)
        {
            girlTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.eyeShadowDiy3Tex;
        }
        if (MainRole.Instance.lipstickDiy1Tex != null)
        {
            girlTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy1Tex;
        }
        if (MainRole.Instance.lipstickDiy2Tex != null)
        {
            girlTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy2Tex;
        }
        if (MainRole.Instance.lipstickDiy3Tex != null)
        {
            girlTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>().sourceTexture = MainRole.Instance.lipstickDiy3Tex;
        }
    }
    
	private void PreSetByMakeUp()
	{
        // Each call replaces the MainRole field with the painter's canvas texture, so later reads
        // of these fields see the live layer and not the texture loaded earlier.
        InitSaveData(ref MainRole.Instance.browTex, ref _browRtp);
        InitSaveData(ref MainRole.Instance.blusherTex, ref _blusherRtp);
        InitSaveData(ref MainRole.Instance.eyeLashTex, ref _eyeLashRtp);
        InitSaveData(ref MainRole.Instance.eyeLineTex, ref _eyeLineRtp);
        InitSaveData(ref MainRole.Instance.facePaintTex, ref _facePaintRtp);
        InitSaveData(ref MainRole.Instance.lipstickTex, ref _lipstickRtp);
        InitSaveData(ref MainRole.Instance.hairbTex, ref _hairbRtp);
        InitSaveData(ref MainRole.Instance.hairhTex, ref _hairhRtp);
        InitSaveData(ref MainRole.Instance.eyeShadowTex, ref _eyeShadowRtp);
        InitSaveData(ref MainRole.Instance.eyeShadowDiy1Tex, ref _eyeShadowDiyPart1Rtp);
        InitSaveData(ref MainRole.Instance.eyeShadowDiy2Tex, ref _eyeShadowDiyPart2Rtp);
        InitSaveData(ref MainRole.Instance.eyeShadowDiy3Tex, ref _eyeShadowDiyPart3Rtp);
        InitSaveData(ref MainRole.Instance.lipstickDiy1Tex, ref _lipstickDiyPart1Rtp);
        InitSaveData(ref MainRole.Instance.lipstickDiy2Tex, ref _lipstickDiyPart2Rtp);
        InitSaveData(ref MainRole.Instance.lipstickDiy3Tex, ref _lipstickDiyPart3Rtp);
    }

	private void PreLoadCloth()
	{
		// Only the outfit whose list position equals dressIndex stays active; if dressIndex is
		// outside 0 to 3, all four outfits are hidden.
		for (int i = 0; i < _dressObjList.Count; i++) {
			_dressObjList[i].SetActive(i == MainRole.Instance.dressIndex);
		}

		// Top and bottom fall back to fixed default sprites when nothing is saved, so the first
		// outfit always shows clothing; the other slots stay as in the prefab when their path is
		// empty.
		if (string.IsNullOrEmpty(MainRole.Instance.top))
		{
			LoadOrReplaceSpr("BBL1002/DressUp/cloth/cloth_1.png", girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>());
		}
		else
		{
			LoadOrReplaceSpr(MainRole.Instance.top, girlTrans.Find("dress1Obj/top").GetComponent<SpriteRenderer>());
		}
		
		if (string.IsNullOrEmpty(MainRole.Instance.bottom))
		{
			LoadOrReplaceSpr("BBL1002/DressUp/jeans/jeans_1.png", girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>());
		}
		else
		{
			LoadOrReplaceSpr(MainRole.Instance.bottom, girlTrans.Find("dress1Obj/bottom").GetComponent<SpriteRenderer>());
		}
		
		if (!string.IsNullOrEmpty(MainRole.Instance.onePieces))
		{
			LoadOrReplaceSpr(MainRole.Instance.onePieces, girlTrans.Find("dress2Obj/onePieces").GetComponent<SpriteRenderer>());
		}
		
		if (!string.IsNullOrEmpty(MainRole.Instance.oneBPieces))
		{
			LoadOrReplaceSpr(MainRole.Instance.oneBPieces, girlTrans.Find("dress2Obj/oneBPieces").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.swim))
		{
			LoadOrReplaceSpr(MainRole.Instance.swim, girlTrans.Find("dress3Obj/swim").GetComponent<SpriteRenderer>());
		}
		
		if (!string.IsNullOrEmpty(MainRole.Instance.sport))
		{
			LoadOrReplaceSpr(MainRole.Instance.sport, girlTrans.Find("dress4Obj/sport").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.jacket))
		{
			LoadOrReplaceSpr(MainRole.Instance.jacket, girlTrans.Find("jacket").GetComponent<SpriteRenderer>());
		}
		
		if (!string.IsNullOrEmpty(MainRole.Instance.jacketjw))
		{
			LoadOrReplaceSpr(MainRole.Instance.jacketjw, girlTrans.Find("jacket/jw").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.headwear))
		{
			// Headwear, back headwear and contact lenses go through LoadOrReplaceTex, while the
			// other slots use LoadOrReplaceSpr.
			LoadOrReplaceTex(MainRole.Instance.headwear, girlTrans.Find("headWear").GetComponent<SpriteRenderer>());
		}
		
		if (!string.IsNullOrEmpty(MainRole.Instance.headbwear))
		{
			LoadOrReplaceTex(MainRole.Instance.headbwear, girlTrans.Find("headBWear").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.earring))
		{
			// Only the left earring path is saved; the loaded sprite is copied to the right
			// earring in the callback, so both sides always match.
			LoadOrReplaceSpr(MainRole.Instance.earring, girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), sr =>
			{
				girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
			});
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.shoes))
		{
			LoadOrReplaceSpr(MainRole.Instance.shoes, girlTrans.Find("shoes").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.necklace))
		{
			LoadOrReplaceSpr(MainRole.Instance.necklace, girlTrans.Find("necklace").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.bracelet))
		{
			LoadOrReplaceSpr(MainRole.Instance.bracelet, girlTrans.Find("bracelet").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.handbag))
		{
			LoadOrReplaceSpr(MainRole.Instance.handbag, girlTrans.Find("bag").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.contact))
		{
			LoadOrReplaceTex(MainRole.Instance.contact, girlTrans.Find("puplis").GetComponent<SpriteRenderer>());
		}

		if (!string.IsNullOrEmpty(MainRole.Instance.diyShadow))
		{
			LoadOrReplaceSpr(MainRole.Instance.diyShadow, girlTrans.Find("eyeShadowDiy4").GetComponent<SpriteRenderer>());
		}
	}
	
	/// <summary>
	/// The previous saved texture stays alive as the painter's source, the base a reset restores.
	/// The field then points at the painter's canvas texture when one exists. If the painter has no
	/// canvas material or texture, the field keeps the placeholder created here instead of null.
	/// </summary>
	private void InitSaveData(ref Texture saveTex, ref RenderTexturePainter rtp)
	{
		// The placeholder is created first, so the field is never left holding the old saved
		// texture once this runs.
		saveTex = new Texture2D(1, 1);
		rtp.isShowSource = true;
		// isShowSource is set before Init, so the flag is already in place when the painter
		// initialises from its source.
		rtp.Init();

		if (rtp.canvasMat != null && rtp.canvasMat.mainTexture != null)
		{
			saveTex = rtp.canvasMat.mainTexture;
		}
	}

	/// <summary>
	/// Sets the given texture as the source before Init; unlike the other overload, it leaves
	/// saveTex unchanged when the painter has no canvas material or texture.
	/// </summary>
	private void InitSaveData(ref Texture saveTex, ref RenderTexturePainter rtp, Texture tex)
	{
		
		rtp.sourceTexture = tex;
		rtp.isShowSource = true;
		rtp.Init();

		if (rtp.canvasMat != null && rtp.canvasMat.mainTexture != null)
		{
			saveTex = rtp.canvasMat.mainTexture;
		}
	}

	/// <summary>
	/// Plays the outfit particle effect together with its sound.
	/// </summary>
	public void ApplyPs()
	{
		dressPs.Play();
		AudioManager.Instance.PlaySoundEffect("UI/particle");
	}

	// 用什么原始就生成什么的的
	private void RePainterDataNew(RenderTexturePainter rtp)
	{
		// The whole source texture is copied over the render texture, which erases every stroke on
		// that layer in one step.
		Graphics.Blit(rtp.sourceTexture, rtp.renderTexture);
	}

	public void OnEyeClick(GameObject ob)
	{
		// The text after the first underscore in the button's name picks the image, so "eye_5"
		// gives "5". A name with no underscore gives IndexOf of -1, start 0, and the full name.
		var intStr = ob.name.Substring(ob.name.IndexOf("_") + 1);
		string url = "BBL1002/MakeUp/girl3_puplis/puplls_" + intStr + ".png";
        // Roles p2, p3 and p4 map to the girl2, girl4 and girl1 folders; any other role path keeps
        // the girl3 folder set above.
        if (MainRole.Instance.roleAssetPath.Equals("p2"))
        {
			url = "BBL1002/MakeUp/girl2_puplis/puplls_" + intStr + ".png";
        }
        if (MainRole.Instance.roleAssetPath.Equals("p3"))
        {
			url = "BBL1002/MakeUp/girl4_puplis/puplls_" + intStr + ".png";
        }
        if (MainRole.Instance.roleAssetPath.Equals("p4"))
        {
			url = "BBL1002/MakeUp/girl1_puplis/puplls_" + intStr + ".png";
        }
		LoadOrReplaceTex(url, girlTrans.Find("puplis").GetComponent<SpriteRenderer>(), t2d =>
		{
			// The contact path is saved only inside the load callback, so MainRole changes only
			// once the load hands back its result.
			MainRole.Instance.contact = url;
		});
	}

	public void OnResetEyeClick()
	{
		// Restores pupil image 13 from the folder for the current role, using the same
		// role-to-folder mapping as OnEyeClick.
		string url = "BBL1002/MakeUp/girl3_puplis/puplls_13.png";
        if (MainRole.Instance.roleAssetPath.Equals("p2"))
        {
			url = "BBL1002/MakeUp/girl2_puplis/puplls_13.png";
        }
        if (MainRole.Instance.roleAssetPath.Equals("p3"))
        {
			url = "BBL1002/MakeUp/girl4_puplis/puplls_13.png";
        }
        if (MainRole.Instance.roleAssetPath.Equals("p4"))
        {
			url = "BBL1002/MakeUp/girl1_puplis/puplls_13.png";
        }
		LoadOrReplaceTex(url, girlTrans.Find("puplis").GetComponent<SpriteRenderer>(), t2d =>
		{
			MainRole.Instance.contact = url;
		});
	}

	public void OnResetBrowClick()
	{
		// The active tool is hidden before the layer is wiped, and then the layer is reset to its
		// source image.
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("brows").GetComponent<RenderTexturePainter>());
	}
	
	public void OnResetEyeLashClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeLash").GetComponent<RenderTexturePainter>());
	}

	public void OnResetBlusherClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("blusher").GetComponent<RenderTexturePainter>());
	}
	
	public void OnResetEyeLineClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeLine").GetComponent<RenderTexturePainter>());
	}

	public void OnResetFacePaintClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("facePaint").GetComponent<RenderTexturePainter>());
	}

	public void OnHairClick(int idx)
	{
		// Only hairHeadTexList is bounds-checked; an index valid there but past the end of
		// hairBackTexList would throw at the back-hair lookup.
		if (idx < 0 || idx >= hairHeadTexList.Count)
		{
			return;
		}

		MainRole.Instance.hairIndex = idx;
		var hair = girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
		// Front and back hair each get a new source and are then blitted, so any colour painted on
		// the old style is replaced by the new style's texture.
		hair.sourceTexture = hairHeadTexList[idx];
		RePainterDataNew(hair);
		var hair2 = girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
		hair2.sourceTexture = hairBackTexList[idx];
		RePainterDataNew(hair2);
		MakeUpController.Instance.ui.HideTool();

		MakeUpController.Instance.ui.CloseToggleByHairColor();
		// The hair colour icons reappear half a second after the colour toggles close, via
		// AfterTime.
		AfterTime(0.5f, () =>
		{
			MakeUpController.Instance.ui.hairColorIcons.gameObject.SetActive(true);
		});
	}
	
	public void OnResetHairClick()
	{
		// Goes back to style 0 without hiding the tool or touching the colour icons, and needs
		// both hair lists to be non-empty.
		MainRole.Instance.hairIndex = 0;
		var hair = girlTrans.Find("hairHead").GetComponent<RenderTexturePainter>();
		hair.sourceTexture = hairHeadTexList[0];
		RePainterDataNew(hair);
		var hair2 = girlTrans.Find("hairBack").GetComponent<RenderTexturePainter>();
		hair2.sourceTexture = hairBackTexList[0];
		RePainterDataNew(hair2);
	}
	
	public void OnResetShadowClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeShadow").GetComponent<RenderTexturePainter>());
	}
	
	public void OnResetDiyShadow1Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeShadowDiy1").GetComponent<RenderTexturePainter>());
	}
	public void OnResetDiyShadow2Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeShadowDiy2").GetComponent<RenderTexturePainter>());
	}
	public void OnResetDiyShadow3Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("eyeShadowDiy3").GetComponent<RenderTexturePainter>());
	}
	
	public void OnDiyShadow4Click(GameObject ob)
	{
		MakeUpController.Instance.ui.ToL();
		
		// Same name-suffix rule as OnEyeClick: "diy_3" loads DIYshadow4/3.png.
		var intStr = ob.name.Substring(ob.name.IndexOf("_") + 1);
		string url = "BBL1002/MakeUp/DIYshadow4/" + intStr + ".png";
		LoadOrReplaceSpr(url, girlTrans.Find("eyeShadowDiy4").GetComponent<SpriteRenderer>(), sr =>
		{
			// The clone image and the saved path are updated only once the sprite has loaded.
			MakeUpController.Instance.ui.SetCloneTransImg(sr, "eyeShadowDiy4");
			MainRole.Instance.diyShadow = url;
		});
	}

	public void OnResetDiyShadow4Click()
	{

		// The reset loads image 11 and runs the same steps as a normal choice, so the clone image
		// and the saved path stay in step with the shown sprite.
		LoadOrReplaceSpr("BBL1002/MakeUp/DIYshadow4/11.png", girlTrans.Find("eyeShadowDiy4").GetComponent<SpriteRenderer>(), sr =>
		{
			MakeUpController.Instance.ui.SetCloneTransImg(sr, "eyeShadowDiy4");
			MainRole.Instance.diyShadow = "BBL1002/MakeUp/DIYshadow4/11.png";
		});
	}

	public void OnResetLipstickClick()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("lipstick").GetComponent<RenderTexturePainter>());
	}
	
	public void OnResetDiyLipstick1Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("lipstickDiy1").GetComponent<RenderTexturePainter>());
	}
	public void OnResetDiyLipstick2Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("lipstickDiy2").GetComponent<RenderTexturePainter>());
	}
	public void OnResetDiyLipstick3Click()
	{
		MakeUpController.Instance.ui.HideTool();
		RePainterDataNew(girlTrans.Find("lipstickDiy3").GetComponent<RenderTexturePainter>());
	}

	public void OnHeadWearClick(GameObject ob)
	{
		// One suffix selects a matched pair, headwear_N for the front and headwear_b_N for the
		// back; each path is saved separately once its own load finishes.
		var intStr = ob.name.Substring(ob.name.IndexOf("_") + 1);
		string url = "BBL1002/DressUp/headwear/headwear_" + intStr + ".png";
		string url1 = "BBL1002/DressUp/headwear/headwear_b_" + intStr + ".png";
		LoadOrReplaceTex(url, girlTrans.Find("headWear").GetComponent<SpriteRenderer>(), t2d =>
		{
			MainRole.Instance.headwear = url;
		});
		LoadOrReplaceTex(url1, girlTrans.Find("headBWear").GetComponent<SpriteRenderer>(), t2d =>
		{
			MainRole.Instance.headbwear = url1;
		});
	}
	
	public void OnResetHeadWearClick()
	{
		// The reset restores pair 17 for both headwear layers.
		LoadOrReplaceTex("BBL1002/DressUp/headwear/headwear_17.png", girlTrans.Find("headWear").GetComponent<SpriteRenderer>(), t2d =>
		{
			MainRole.Instance.headwear = "BBL1002/DressUp/headwear/headwear_17.png";
		});
		LoadOrReplaceTex("BBL1002/DressUp/headwear/headwear_b_17.png", girlTrans.Find("headBWear").GetComponent<SpriteRenderer>(), t2d =>
		{
			MainRole.Instance.headbwear = "BBL1002/DressUp/headwear/headwear_b_17.png";
		});
	}
	
	public void OnEaringClick(GameObject ob)
	{
		var intStr = ob.name.Substring(ob.name.IndexOf("_") + 1);
		string url = "BBL1002/DressUp/earring/earring_" + intStr + ".png";
		// The left earring sprite is loaded and then copied to the right one, and the path is
		// saved in the same callback.
		LoadOrReplaceSpr(url, girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), sr =>
		{
			girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
			MainRole.Instance.earring = url;
		});
	}
	
	public void OnResetEaringClick()
	{
		// The reset loads earring 22 and assigns it to both sides in the callback.
		LoadOrReplaceSpr("BBL1002/DressUp/earring/earring_22.png", girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>(), sr =>
		{
			girlTrans.Find("earingRight").GetComponent<SpriteRenderer>().sprite = sr;
			girlTrans.Find("earingLeft").GetComponent<SpriteRenderer>().sprite = sr;
			MainRole.Instance.earring = "BBL1002/DressUp/earring/earring_22.png";
		});
	}

	public void ScreenPlayShow()
	{
		foreach (var item in UIList)
		{
			item.SetActive(false);
		}
		// A screen-sized temporary target with no depth buffer receives one render of the main
		// camera.
		RenderTexture renderTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
		renderTex.DiscardContents();
		var cam = Camera.main;
		cam.targetTexture = renderTex;
		cam.Render();
		GL.Clear(true, true, Color.clear);
		RenderTexture.active = renderTex;
		// ReadPixels copies from RenderTexture.active into each role texture at its origin, so
		// both textures need to be at least screen sized; Apply then uploads the pixels to the
		// GPU.
		MainRole.Instance.roleTex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		MainRole.Instance.roleTex.Apply();
		MainRole.Instance.roleTxTex.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		MainRole.Instance.roleTxTex.Apply();
		// The camera target and the active target are restored before the temporary texture is
		// released, so nothing renders into or reads from a released texture.
		cam.targetTexture = null;
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(renderTex);
		// The UI is shown again after the capture, but the hair colour icons are then hidden, so
		// they stay off.
		foreach (var item in UIList)
		{
			item.SetActive(true);
		}

		MakeUpController.Instance.ui.hairColorIcons.gameObject.SetActive(false);
	}

	public void BgChangeByMiddle(Action call1 = null, Action call2 = null)
	{
		// Clicks stay blocked for the whole two-second fade: one second to full white, call1 while
		// the screen is covered, one second back, then clicks return and call2 runs.
		GameManager.Instance.canClick = false;
		whiteBg.gameObject.SetActive(true);
		// Alpha is reset to zero first, so every fade starts from transparent even if an earlier
		// fade was cut off.
		whiteBg.color = new Color(1f, 1f, 1f, 0f);
		whiteBg.DOFade(1f, 1f).OnComplete(delegate
		{
			call1?.Invoke();
			whiteBg.DOFade(0f, 1f).OnComplete(delegate
			{
				GameManager.Instance.canClick = true;
				whiteBg.gameObject.SetActive(false);
				call2?.Invoke();
			});
		});
	}

	private void OnEnable()
	{
		// Listeners are added on enable and removed on disable with the same names and handlers,
		// so a disabled view gets no messages and nothing is registered twice.
		Messenger.AddListener("GO_TO_MAKEUP_VOTE", GoToVote);
		Messenger.AddListener("GO_TO_MAKEUP_RANK", GotoRank);
		Messenger.AddListener("MAKEUP_YES", MakeUpYes);
		Messenger.AddListener("MAKEUP_NO", MakeUpNo);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("GO_TO_MAKEUP_VOTE", GoToVote);
		Messenger.RemoveListener("GO_TO_MAKEUP_RANK", GotoRank);
		Messenger.RemoveListener("MAKEUP_YES", MakeUpYes);
		Messenger.RemoveListener("MAKEUP_NO", MakeUpNo);
	}


	private void GoToVote()
	{
		// The vote alert is opened while the screen is fully white, so it appears hidden behind
		// the fade.
		BgChangeByMiddle(() =>
		{
			VoteMiddle.CreateAlert().Show(null);
		}, null);
	}

	private void GotoRank()
	{
		BgChangeByMiddle(() =>
		{
			MyRank.CreateAlert().Show(null);
		}, null);
	}

	private void MakeUpYes()
	{
		// A loading object set to open DressUp handles the scene change.
		var load = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
		load.nextScene = "DressUp";
	}

	private void MakeUpNo()
	{
		// Same loading object, but it reloads the MakeUp scene.
		var load = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
		load.nextScene = "MakeUp";
	}
}
