/*
 * Drives the home scene: exposes a static instance, preloads the view during loading, starts it
 * after loading ends, and confirms quitting on Escape.
 */
using UnityEngine;

public class HomeController : GamePageManager 
{

	public static HomeController Instance;
	public HomeUI uiController;
	public HomeView viewController;
	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}
	
	protected override void Init()
	{
		// GetInt yields 0 for an unset key, so this runs unless the key holds a nonzero value.
		if(PlayerPrefs.GetInt("candyAd") == 0)
		{
			ModuleManager.Instance.EnterModule("salon2.0_cover",!PluginManager.Instance.IsAdRemovedByIAP);
		}

		viewController.PreLoad ();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("salon2.0_cover",false);
		PlayerPrefs.SetInt("candyAd",0);
		viewController.StartUp ();
	}

	void Update()
	{
		if(Loading.current == null && Input.GetKeyDown(KeyCode.Escape)){
			// Skips Escape while a confirm popup already exists.
			if(ConfirmPopUpController.instance == null){
				var confirmPopUpController = ConfirmPopUpController.CreateAlert ();
				confirmPopUpController.Show ("Are you sure you want to quit this game?",(bool result) => {
					if(result)
					{
						PluginManager.Instance.QuitGame();
					}
				});
			}
		}
	}
}
