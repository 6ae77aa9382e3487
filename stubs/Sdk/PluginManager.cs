// Stand-in for the publisher's native ads / in-app purchase / share / dialog SDK facade (PluginManager): it never shows an ad or takes a payment by itself.
using System;
using System.Collections;
using System.IO;
using Fun.ADSDK;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    const string AdRemovedKey = "IsAdRemovedByIAP";

    static PluginManager instance;

    public static bool netAvailable = true;

    public static PluginManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("[PluginManager]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PluginManager>();
            }
            return instance;
        }
    }

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnShareDidSuccessed;
    public event Action OnShareDidFailed;
    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;

    public Action<bool, string> OnPermissionAction;

    public int showBannerSceneIdx = 1;

    public readonly InternalSDKPlugin internalSDk = new InternalSDKPlugin();
    public readonly AdsPlugin adsPlugin = new AdsPlugin();
    SharePlugin share;

    public SharePlugin sharePlugin
    {
        get { return share ?? (share = new SharePlugin(this)); }
    }

    public bool isIap { get; private set; }

    bool screenAdShowing;

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(AdRemovedKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(AdRemovedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public void AddNetworkCheckCallBack(Action<string> callback)
    {
        callback?.Invoke(netAvailable ? "ReachableViaLocalWiFiNetwork" : "NotReachable");
    }

    public bool CheckScreenAdIsShowed()
    {
        return screenAdShowing;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PurchaseById(string productId, SkuType type)
    {
        Debug.Log("PluginManager: purchase " + productId + " (" + type + ") requested; the stand-in's store never pays.");
        StoreRequest();
    }

    public void RestoreAllPurchases()
    {
        Debug.Log("PluginManager: restore requested; the stand-in's store has nothing to restore.");
        StoreRequest();
    }

    // As a store does, the request ends on a later frame, still paying nothing.
    void StoreRequest()
    {
        isIap = true;
        OnStartIapEvent?.Invoke();
        StartCoroutine(EndStoreRequest());
    }

    IEnumerator EndStoreRequest()
    {
        yield return null;
        isIap = false;
        OnEndIapEvent?.Invoke();
    }

    // Test hook (stand-in only): a test sets this to have a rewarded video ready; the reward still comes only from ReportReward.
    public bool rewardedVideoReady;

    public bool ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callback)
    {
        Debug.Log(rewardedVideoReady ? "PluginManager: rewarded video shown." : "PluginManager: no rewarded video is ready.");
        return rewardedVideoReady;
    }

    public void RequestPermission()
    {
        OnPermissionAction?.Invoke(true, "granted");
    }

    // Test hook (stand-in only): only a test's own call reports this
    public void ReportPurchase(string productId)
    {
        OnPurchaseSuccessEvent?.Invoke(productId);
    }

    // Test hook (stand-in only): only a test's own call reports this
    public void ReportRestore(params string[] ids)
    {
        OnRestoreQuerySuccessEvent?.Invoke(ids);
    }

    // Test hook (stand-in only): only a test's own call reports this
    public void ReportReward(string item, int amount, bool skipped)
    {
        OnAdsRewardHandler?.Invoke(item, amount, skipped);
    }

    // Test hook (stand-in only): only a test's own call reports this
    public void ReportAdShownAndClosed(AdType type)
    {
        screenAdShowing = type != AdType.AdTypeBannerAds;
        OnAdsShowHandler?.Invoke(type);
        OnAdsWillRemoveHandler?.Invoke(type);
        screenAdShowing = false;
        OnAdsRemoveHandler?.Invoke(type);
    }

    // Test hook (stand-in only): only a test's own call reports this
    public void ReportAppResumed()
    {
        var globalManager = GameObject.Find("[GlobalManager]");
        if (globalManager != null)
        {
            globalManager.SendMessage("OnApplicationWillEnterForeground");
        }
    }

    public class InternalSDKPlugin
    {
        public string LastAlert { get; private set; }

        public void popAlertDialog(string message)
        {
            LastAlert = message;
            Debug.Log("Alert: " + message);
        }

        public void rateUs()
        {
            Debug.Log("PluginManager: rate us (store rating page).");
        }
    }

    public class AdsPlugin
    {
        public bool ShowAd(int adId)
        {
            Debug.Log("PluginManager: ad " + adId + " requested; no ad is shown.");
            return false;
        }
    }

    public class SharePlugin
    {
        readonly PluginManager owner;

        public SharePlugin(PluginManager owner)
        {
            this.owner = owner;
        }

        public void ShareToFacebook(string text, string imagePath)
        {
            Shared("Facebook", text, imagePath);
        }

        public void ShareToTwitter(string text, string imagePath)
        {
            Shared("Twitter", text, imagePath);
        }

        public void ShareToEmail(string subject, string body, string imagePath)
        {
            Shared("Email", subject + " / " + body, imagePath);
        }

        void Shared(string target, string text, string imagePath)
        {
            Debug.Log("Share to " + target + ": " + text + " [" + imagePath + "]");
            owner.OnShareDidSuccessed?.Invoke();
        }

        public void SaveImage(string album, byte[] bytes, int length)
        {
            Action done;
            try
            {
                string folder = Path.Combine(Application.persistentDataPath, album);
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, "IMG_" + Guid.NewGuid().ToString("N") + ".jpg");
                using (var file = File.Create(path))
                {
                    file.Write(bytes, 0, length);
                }
                Debug.Log("Image saved: " + path);
                done = owner.OnImageSaveSuccessed;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.Log("Image save failed: " + e.Message);
                done = owner.OnImageSaveFailed;
            }
            done?.Invoke();
        }
    }
}
