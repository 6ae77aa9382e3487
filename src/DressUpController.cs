/*
 * Singleton page manager for the dress-up scene: Awake publishes the instance, Init preloads the
 * view, and once loading is removed it sets a saved flag, enters the module and starts the view.
 */
using UnityEngine;
using UnityProto;

public class DressUpController : GamePageManager
{

    public static DressUpController Instance;
    public DressUpUi ui;
    public DressUpView view;

	// Use this for initialization
    void Awake()
    {
        Instance = this;
    }
    protected override void Init()
    {
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        PlayerPrefs.SetInt("MyAds", 1);
        ModuleManager.Instance.EnterModule("salon2.0_core_dressup", false);
        view.StartUp();
    }
    protected override void OnUnlockDressUp()
    {
        ui.UnlockDressUp();
    }
}
