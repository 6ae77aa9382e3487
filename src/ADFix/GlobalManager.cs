/*
 * Keeps one persistent manager object that applies the frame rate and multi-touch settings once
 * and raises onAppResume whenever OnApplicationWillEnterForeground runs. On that resume it may
 * also cover the screen with a black NewBlockLayer and show an interstitial through PluginManager.
 * The layer is removed after the show attempt. OnAdsRemoveHandler, subscribed in Start, removes it
 * again when an interstitial or rewarded ad goes away.
 */
using ADFix;
using Fun.ADSDK;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace ADFix
{
public class GlobalManager : MonoBehaviour {
    private static GlobalManager m_instance;
    public static GlobalManager Instance
    {
        get
        {
            // Creates the object on first use. AddComponent runs Awake at once, which stores the
            // new component in m_instance, so the component returned here is the singleton.
            if (m_instance == null)
            {
                var gManagerGo = new GameObject("[GlobalManager]");

                return gManagerGo.AddComponent<GlobalManager>();
            }
            return m_instance;
        }
    }
    public int frameRate = 60;

    public bool multiTouchEnabled;
    public UnityEvent onAppResume;

    void Awake()
    {
        // A second GlobalManager, such as one placed in a scene loaded later, destroys its whole
        // GameObject so the first one keeps handling resume and ad events.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }
        gameObject.name = "[GlobalManager]";
        m_instance = this;
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = frameRate;

        Input.multiTouchEnabled = multiTouchEnabled;

    }

    void Start()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
    }

    void OnApplicationWillEnterForeground()
    {
        if (onAppResume != null)
        {
            onAppResume.Invoke();
        }

        if ((!PluginManager.Instance.IsAdRemovedByIAP))
        {
            // check show interstitial ads
            if (SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1 &&
                !PluginManager.Instance.isIap &&
                !PluginManager.Instance.CheckScreenAdIsShowed())
            {
                Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");

                NewBlockLayer.Show(Color.black, false,
                    () =>
                    {
                        RemoveNativeBlack();
                        if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdShowLocation.BackFrom))
                        {
                            NewBlockLayer.Remove(0.0f);
                        }
                        else
                        {
                            NewBlockLayer.Remove(0.0f);
                        }
                    });

                // Returning here skips the RemoveNativeBlack below, because the layer's callback
                // already calls it.
                return;
            }
        }

        RemoveNativeBlack();
    }

    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.AdTypeInterstitialAds ||
            type == AdType.AdTypeRewardedAds)
        {
            NewBlockLayer.Remove(0.0f);
            RemoveNativeBlack();
        }
    }

    public void SendEnterGame()
    {
    }

    public void RemoveNativeBlack()
    {
    }
}
}
