/*
 * Captures the current screen as a photo and shows it in a popup with share, email and save
 * buttons. On Start a coroutine plays a camera sound and hides the popup, a few named scene
 * objects and every active child of the Canvas-tagged object. It then runs an optional pre-capture
 * callback, reads the screen into a texture, encodes it as JPEG and writes it to disk. Finally it
 * restores everything it hid and animates the popup in. Share and email use the written file path,
 * while save sends the raw JPEG bytes through PluginManager after a permission request; plugin
 * result events only drive alert dialogs.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TakePhoto : PopUpUIManager
{
	private Transform _logo;

	private Button _share;
	private Button _faceBook;
	private Button _contact;
	private Button _save;
	private Button _twitter;
	private RawImage _photo;
	private Transform _photoRect;
	private Rect _rect;

	/// <summary>
	/// Set only by Show(cb1, cb2); the coroutine runs each one once and then nulls it, so it does
	/// not carry over to the next capture.
	/// </summary>
	private static Action _preCallBack;
	private static Action _afterCallBack;

	private byte[] _photoBytes;
	private string _photoPath;

	public static void Show()
	{
		PopUpUIManager.Show("TakePhoto", null);
	}

	public static void Show(Action cb)
	{
		PopUpUIManager.Show("TakePhoto", cb);
	}

	public static void Show(Action cb1, Action cb2)
	{
		// These are static because the popup instance does not exist yet; its Start coroutine
		// reads them after the plain Show call below creates it.
		_preCallBack = cb1;
		_afterCallBack = cb2;
		Show();
	}

	protected override void Awake()
	{
		_transform = transform;
		_gameObject = gameObject;
		_gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
		CloseBtn = _transform.Find("PopUp/Close").GetComponent<Button>();
		var ios = _transform.Find("PopUp/ios");
		var android = _transform.Find("PopUp/android");
		// The Android button group is used and the iOS group hidden whatever the platform.
		ios.gameObject.SetActive(false);
		android.gameObject.SetActive(true);

		_share = android.Find("Share").GetComponent<Button>();
		_contact = android.Find("Contact").GetComponent<Button>();
		_save = android.Find("Save").GetComponent<Button>();
		_faceBook = android.Find("Facebook").GetComponent<Button>();
		_photo = _transform.Find("PopUp/Mask/Photo").GetComponent<RawImage>();
		// The sibling Rect gets the same aspect ratio as the photo in TakingPhoto, so both match
		// the screen shape.
		_photoRect = _photo.transform.parent.Find("Rect");
		_logo = _transform.Find("Logo");
		Mask = _transform.Find("Mask").GetComponent<Image>();
		PopUp = _transform.Find("PopUp");
	}

	protected override void Start()
	{
		StartCoroutine(TakingPhoto());
	}

	private IEnumerator TakingPhoto()
	{
		SoundManager.PlayOneShot("OTH/Camera 1", 0f, false, 0f);
		var toolObj = GameObject.Find("WoodTool");
		if (toolObj != null)
		{
			toolObj.SetActive(false);
		}
		_transform.Find("PopUp").gameObject.SetActive(false);
		_transform.Find("Logo").gameObject.SetActive(false);
		// The logo is switched on only for the capture, so it appears in the screenshot, and is
		// switched off again once the pixels are read.
		_logo.gameObject.SetActive(true);

		var skl = GameObject.Find("skl");
		if (skl != null)
		{
			skl.SetActive(false);
		}

		var canvas = GameObject.FindGameObjectWithTag("Canvas");
		// Holds indices of Canvas children that were already inactive, so the restore loop
		// reactivates only what this loop hid. For example, with children 0 active, 1 inactive and
		// 2 active, the list holds [1], and only 0 and 2 are turned back on. This relies on the
		// child count and order staying the same until the restore loop.
		var defaultHide = new List<int>();
		var count = canvas.transform.childCount;
		Transform trans;
		for (var i = 0; i < count; i++)
		{
			trans = canvas.transform.GetChild(i);
			if (trans.gameObject.activeSelf)
			{
				trans.gameObject.SetActive(false);
			}
			else
			{
				defaultHide.Add(i);
			}
		}
		// This first wait lets a frame render without the hidden UI before the pre-capture
		// callback runs.
		yield return new WaitForEndOfFrame();

		if (_preCallBack != null)
		{
			_preCallBack();
			_preCallBack = null;
		}
		// This second wait renders the callback's changes; ReadPixels must run at end of frame so
		// it reads the finished image.
		yield return new WaitForEndOfFrame();

		// Captures the full screen without mipmaps. On a 1920x1080 screen both fitters get
		// 1920/1080 ≈ 1.78.
		_rect = new Rect(0, 0, Screen.width, Screen.height);
		var tex = new Texture2D((int)_rect.width, (int)_rect.height, TextureFormat.RGB24, false);
		tex.ReadPixels(_rect, 0, 0, false);
		tex.Apply();

		_photo.texture = tex;
		_photo.GetComponent<AspectRatioFitter>().aspectRatio = _rect.width / _rect.height;
		_photoRect.GetComponent<AspectRatioFitter>().aspectRatio = _rect.width / _rect.height;

		// Encoded at JPEG quality 90; this must come before SaveToLocal, which writes these bytes
		// and returns null if there are none.
		_photoBytes = tex.EncodeToJPG(90);
		_photoPath = SaveToLocal();

		_logo.gameObject.SetActive(false);
		if (skl != null)
		{
			skl.SetActive(true);
		}

		if (toolObj != null)
		{
			toolObj.SetActive(true);
		}
		_transform.Find("PopUp").gameObject.SetActive(true);
		for (var i = 0; i < count; i++)
		{
			trans = canvas.transform.GetChild(i);
			if (!defaultHide.Contains(i))
			{
				trans.gameObject.SetActive(true);
			}
		}
		// The popup is revealed only after the scene UI is restored, and the after-callback runs
		// once it has started.
		ShowUI();
		if (_afterCallBack != null)
		{
			_afterCallBack();
			_afterCallBack = null;
		}
		_gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
	}

	/// <summary>
	/// Starts the mask as opaque white and fades it out over 0.5 s as a flash. When the fade ends,
	/// the mask becomes a 60% black backdrop and the popup scales from zero to full size in 0.3 s
	/// with an OutBack overshoot.
	/// </summary>
	private void ShowUI()
	{
		var color = Color.white;
		color.a = 1f;
		Mask.color = color;
		Mask.gameObject.SetActive(true);

		Mask.DOFade(0f, 0.5f).OnComplete(() => 
		{
			AudioManager.Instance.PlaySoundEffect("UI/Lock On Button", 1f, 0f, true);
			PopUp.gameObject.SetActive(true);
			PopUp.localScale = Vector3.zero;
			color = Color.black;
			color.a = 0.6f;
			Mask.color = color;
			PopUp.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

			_gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
		});
	}

	/// <summary>
	/// Plugin result events are subscribed only on Android and iPhone; removeListener uses the same
	/// platform check, so additions and removals stay paired.
	/// </summary>
	protected override void addListener()
	{
		AddButtonClick(CloseBtn, Close);
		AddButtonClick(_share, FaceBook);
		AddButtonClick(_contact, Contact);
		AddButtonClick(_save, Save);
		AddButtonClick(_faceBook, FaceBook);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
			PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
			PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
			PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
		}
	}

	protected override void removeListener()
	{
		removeButtonClick(CloseBtn, Close);
		removeButtonClick(_share, FaceBook);
		removeButtonClick(_contact, Contact);
		removeButtonClick(_save, Save);
		removeButtonClick(_faceBook, FaceBook);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
			PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
			PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
			PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
		}
	}

	private void FaceBook()
	{
		if (!string.IsNullOrEmpty(_photoPath))
		{
			PluginManager.Instance.sharePlugin.ShareToFacebook("What a crazy school day!", _photoPath);
		}
	}

	private void Contact()
	{
		if (!string.IsNullOrEmpty(_photoPath))
		{
			PluginManager.Instance.sharePlugin.ShareToEmail("My Mad Teacher School Classroom Play", "What a crazy school day!", _photoPath);
		}
	}

	/// <summary>
	/// Each tap replaces PluginManager's single permission callback with this one and then requests
	/// permission. If permission is granted and bytes exist, the image is saved. Otherwise only
	/// iPhone shows the failure alert; on other platforms the tap does nothing further.
	/// </summary>
	private void Save()
	{
		PluginManager.Instance.OnPermissionAction = (value, msg) =>
		{
            if (value && _photoBytes != null)
            {
                PluginManager.Instance.sharePlugin.SaveImage("My Mad Teacher School Classroom Play", _photoBytes, _photoBytes.Length);
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnImageSaveFailed();
                }
            }
		};
		PluginManager.Instance.RequestPermission();
	}

	private void Twitter()
	{
		if (!string.IsNullOrEmpty(_photoPath))
		{
			PluginManager.Instance.sharePlugin.ShareToTwitter("What a crazy school day!", _photoPath);
		}
	}

	private void OnShareDidSuccessed()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
	}

	private void OnShareDidFailed()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
	}

	private void OnImageSaveFailed()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
	}

	private void OnImageSaveSuccessed()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
	}

	/// <summary>
	/// Writes the JPEG to a fixed file name, so each capture overwrites the previous one. Returns
	/// the path, or null when there are no bytes, and the share buttons then do nothing.
	/// </summary>
	private string SaveToLocal()
	{
		if (_photoBytes != null && _photoBytes.Length > 0)
		{
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				// In the editor, dataPath ends in "/Assets" (6 characters), so "/proj/Assets"
				// becomes "/proj/screenshot.jpg".
				var path1 = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/screenshot.jpg";
				File.WriteAllBytes(path1, _photoBytes);
				return path1;
			}
			else
			{
				var path2 = Application.persistentDataPath + "/screenshot.jpg";
				File.WriteAllBytes(path2, _photoBytes);
				return path2;
			}
		}
		return null;
	}

	private void OnDestroy()
	{
		// The Texture2D created during capture is not released when the GameObject is destroyed,
		// so it is destroyed explicitly here.
		Destroy(_photo.texture);
		_photoBytes = null;
	}
}
