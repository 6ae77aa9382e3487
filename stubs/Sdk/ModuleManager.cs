// Stand-in for the publisher SDK's module tracker (ModuleManager) and its namespace OneSdk: it only logs the module entered.
using UnityEngine;

public class ModuleManager
{
    static ModuleManager instance;

    public static ModuleManager Instance
    {
        get { return instance ?? (instance = new ModuleManager()); }
    }

    public string LastModuleId { get; private set; }

    public void EnterModule(string moduleId, bool showAd = false)
    {
        LastModuleId = moduleId;
        Debug.Log("ModuleManager: enter " + moduleId + (showAd ? " (module ad requested; none is shown)" : ""));
    }
}

namespace OneSdk
{
    internal static class OneSdkNamespace
    {
    }
}
