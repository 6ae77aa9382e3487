/*
 * Handles the shared camera, home and map buttons, each ignored while
 * GameManager.Instance.canClick is false. Home and map open the back-map popup and spawn a Loading
 * object that targets HomePage or Map only when the player answers yes.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CommUIButtonController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	public void OnClickCameraButton()
	{
		if(!GameManager.Instance.canClick) return;
		AudioManager.Instance.PlaySoundEffect ("UI/button_camera");
		TakePhoto.Show ();
	}
	public void OnClickHomeButton()
	{
		if(!GameManager.Instance.canClick) return;
		AudioManager.Instance.PlaySoundEffect ("UI/button36");
		BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
		// False selects Word2, the home wording; the map button passes true for Word1.
		alert.OnChangeWord (false);
		alert.Show(value =>{
			if(value)
			{
				Loading loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
				loading.nextScene = "HomePage";
			}
			});
	}

	public void OnClickMapButton()
	{
		if(!GameManager.Instance.canClick) return;
		// Only the map button dispatches CAMERA_START before opening its popup.
		Messenger.DispatchEvent("CAMERA_START");
		AudioManager.Instance.PlaySoundEffect ("UI/button36");
		BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
		alert.OnChangeWord (true);
		alert.Show(value =>{
			if(value)
			{
				Loading loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
				loading.nextScene = "Map";
			}
		});
	}
}
