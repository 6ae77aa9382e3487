/*
 * Exposes itself through a static Instance on Awake, preloads the view in Init, and once loading
 * is removed sets a PlayerPrefs flag, enters a module and starts the view.
 */
using DG.Tweening;
using UnityEngine;

public class MakeUpController : GamePageManager
{
	public static MakeUpController Instance;

	public MakeUpUi ui;

	public MakeUpView view;

	private void Awake()
	{
		MakeUpController.Instance = this;
	}

	protected override void Init()
	{
		this.view.PreLoad();
	}

	protected override void OnLoadingRemoved()
	{
		PlayerPrefs.SetInt("MyAds", 1);
		ModuleManager.Instance.EnterModule("salon2.0_core_makeup", false);
		this.view.StartUp();
	}

	protected override void OnUnlockMakeUp()
	{
		this.ui.UnlockMakeUp();
	}
}
