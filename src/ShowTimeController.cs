/*
 * Preloads the show view in Init, then, once the loading screen is removed, enters the show module
 * and starts the view.
 */
using UnityEngine;

public class ShowTimeController : GamePageManager
{
    public static ShowTimeController Instance;

    public ShowTimeUi ui;
    public ShowTimeView view;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("salon2.0_core_show", false);
        view.StartUp();
    }

}
