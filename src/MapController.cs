/*
 * After loading ends, resets candyAd, enters a module and starts the map view; character unlocks
 * call three view unlocks.
 */
using UnityEngine;
public class MapController : GamePageManager
{
	[Space]
	public MapView view;

	public MapUi ui;

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		PlayerPrefs.SetInt("candyAd",0);
		ModuleManager.Instance.EnterModule("salon2.0_character",false);
		view.StartUp ();
	}

	protected override void OnUnlockCaracters()
	{
		view.Bcd1UnLock ();
		view.Bcd2UnLock ();
		view.Bcd3UnLock ();
	}
}
