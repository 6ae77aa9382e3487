/*
 * Base for game pages that ties page startup to the ad and loading-screen flow and plays voice and
 * effect clips. Start subscribes to ad events and begins preloading. Once preloading completes, it
 * registers unlock listeners, calls the subclass's Init, places bottomAnchor for the banner state,
 * and hands off to RemoveLoading. RemoveLoading may show an interstitial before the loading screen
 * is removed and OnLoadingRemoved runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fun.ADSDK;

/**
 * Page管理器基类
 */
public abstract class GamePageManager : BasePageManager {
    public static GamePageManager gamePageInstance;

    public string[] sounds = { "common 1", "common 2", "common 3", "common 4", "common 5", "common 6", "common 7", "common 8", "common 9" };
    private int m_soundIndex = -1;
    /// <summary>
    /// randCount is the period of PlayRandomSound, which plays on one call in every randCount, and
    /// m_randCount is the running counter. Starting the counter equal to the period makes the first
    /// call play.
    /// </summary>
    protected int randCount = 3;
    private int m_randCount = 3;

    public RectTransform bottomAnchor;

    protected string[] soundEffects = { "1 - Amazing", "2 - Fantastic", "3 - Looks Cute", "4 - Perfect", "5 - wow" };
    private int m_soundEffectIndex = -1;
    protected int randEffectCount = 3;
    private int m_randEffectCount = 3;

    private bool isShowAdd = false;

    /// <summary>
    /// StartPreLoad calls PreLoadComplete before returning when no assets are listed.
    /// gamePageInstance is therefore set first, because the startup chain up to Init may run inside
    /// Start.
    /// </summary>
    protected virtual void Start() {
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;

        gamePageInstance = this;
        StartPreLoad();

        PluginManager.Instance.OnAdsWillRemoveHandler += OnCandyAdsRemoveHandler;
    }

    /// <summary>
    /// An interstitial freezes game time with Time.timeScale 0 until OnAdsRemoveHandler restores it
    /// to 1. A banner moves bottomAnchor from y -580 up to -480, 100 units higher.
    /// </summary>
    void OnAdsShowHandler(AdType at) {
        if (at == AdType.AdTypeInterstitialAds) {
            Time.timeScale = 0;
        }
        else if (at == AdType.AdTypeBannerAds && bottomAnchor) {
            bottomAnchor.anchoredPosition = new Vector2(-145, -480);
        }
    }

    void OnAdsRemoveHandler(AdType at) {
        if (at == AdType.AdTypeInterstitialAds) {
            Time.timeScale = 1;
        }
        else if (at == AdType.AdTypeBannerAds && bottomAnchor) {
            bottomAnchor.anchoredPosition = new Vector2(-145, -580);
        }
    }

    /// <summary>
    /// Listeners are added only here, after preloading, while OnDestroy removes them
    /// unconditionally. Init runs before the anchor is placed and before the loading screen is
    /// handled.
    /// </summary>
    protected override void PreLoadComplete(ResManager.Asset[] assetArray) {
        base.PreLoadComplete(assetArray);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_DRESSUP, OnUnlockDressUp);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_MAKEUP, OnUnlockMakeUp);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CARACTERS, OnUnlockCaracters);
        Init();
        if (bottomAnchor) {
            if (PluginManager.Instance.IsAdRemovedByIAP) {
                bottomAnchor.anchoredPosition = new Vector2(-145, -580);
            }
            else {
                bottomAnchor.anchoredPosition = new Vector2(-145, -480);
            }
        }
        Debug.LogError("===============================================================Y21");
        RemoveLoading();
    }

    /// <summary>
    /// Shows an interstitial only when the "candyAd" preference is 1 and ads are not removed by
    /// purchase; otherwise cb runs at once. In the ad path, a black block layer appears first and
    /// the ad is requested in its callback. cb runs only if ShowAd returns false. When the ad does
    /// show, cb is not called here, and OnCandyAdsRemoveHandler cleans up when the ad closes.
    /// </summary>
    public void OnCandyAds(Action cb = null) {
        int candyAd = PlayerPrefs.GetInt("candyAd", 0);
        if (candyAd == 1) {
            if (!PluginManager.Instance.IsAdRemovedByIAP) {
                Debug.LogError("===============================================================Y27");
                NewBlockLayer.Show(Color.black, false, () => {
                    RemoveNativeBlack();
                    Debug.LogError("===============================================================Y28");
                    if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdType.AdTypeInterstitialAds)) {
                        Debug.LogError("===============================================================Y29");
                        NewBlockLayer.Remove();
                        if (cb != null) {
                            cb();
                        }
                    }
                });
            }
            else {
                if (cb != null) {
                    cb();
                }
            }
        }
        else {
            if (cb != null) {
                cb();
            }
        }
        RemoveNativeBlack();
    }

    void OnCandyAdsRemoveHandler(AdType type) {
        // Closing an interstitial or rewarded ad clears the block layer and the loading screen, if one is still up.
        if (type == AdType.AdTypeInterstitialAds || type == AdType.AdTypeRewardedAds) {
            NewBlockLayer.Remove();
            if (Loading.current) Loading.current.Remove();
            RemoveNativeBlack();
        }
    }

    public void RemoveNativeBlack() {
    }

    /// <summary>
    /// With a loading screen, the ad step waits for its progress to end, either now or through
    /// OnLoadEnd. The screen is removed by the ad callback or by OnCandyAdsRemoveHandler. OnRemoved
    /// drives OnLoadingRemoved, so subclasses start only once the screen is gone. Without a loading
    /// screen, OnLoadingRemoved runs straight away.
    /// </summary>
    protected void RemoveLoading() {
        if (Loading.current) {
            Debug.LogError("===============================================================Y22");
            if (Loading.current.loadingProgressIsEnd) {
                Debug.LogError("===============================================================Y25");
                OnCandyAds(() => {
                    Loading.current.Remove();
                });
            }
            else {
                Loading.current.OnLoadEnd += (Loading loading) => {
                    OnCandyAds(() => {
                        Loading.current.Remove();
                    });
                };
            }
            Loading.current.OnRemoved += (Loading loading) => {
                OnLoadingRemoved();
            };
        }
        else {
            Debug.LogError("===============================================================Y23");
            OnLoadingRemoved();
        }

    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected virtual void OnUnlockDressUp() {

    }

    protected virtual void OnUnlockMakeUp() {

    }

    protected virtual void OnUnlockCaracters() {

    }

    AudioSource m_soundAudio;
    /// <summary>
    /// Created on first use and kept for the object's life. It is separate from soundEffectAudio,
    /// so StopSound leaves effects playing.
    /// </summary>
    AudioSource soundAudio {
        get {
            if (!m_soundAudio) {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }

    /// <summary>
    /// Plays a voice on one call in every randCount. With randCount 3 and the counter at 3, the
    /// first call raises it to 4, resets it to 0 and plays. Calls two and three give 1 and 2 and
    /// stay silent, and the fourth reaches 3, resets and plays.
    /// </summary>
    public void PlayRandomSound() {
        m_randCount++;
        if (m_randCount >= randCount) {
            m_randCount = 0;
        }

        if (m_randCount == 0) {
            // Redraws until the index differs from the previous one, so the same voice never plays
            // twice in a row.
            while (true) {
                var index = UnityEngine.Random.Range(0, sounds.Length);
                if (m_soundIndex != index) {
                    m_soundIndex = index;
                    break;
                }
            }
            var clip = Resources.Load<AudioClip>("Voices/" + sounds[m_soundIndex]);
            soundAudio.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Always plays, but still advances the shared counter, which shifts when PlayRandomSound next
    /// plays. PlayRandomSound's &gt;= check resets a counter that has passed randCount.
    /// </summary>
    public void PlayRandomSoundImmediately() {
        m_randCount++;
        while (true) {
            var index = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != index) {
                m_soundIndex = index;
                break;
            }
        }
        var clip = Resources.Load<AudioClip>("Voices/" + sounds[m_soundIndex]);
        soundAudio.PlayOneShot(clip);
    }

    /// <summary>
    /// path is relative to a Resources folder. The optional counter bump delays the next random
    /// voice.
    /// </summary>
    public void PlayAudio(string path, bool addRandomCount = true) {
        if (addRandomCount) {
            m_randCount++;
        }
        var clip = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(clip);
    }

    public void StopSound() {
        soundAudio.Stop();
    }

    AudioSource m_soundEffectAudio;
    AudioSource soundEffectAudio {
        get {
            if (!m_soundEffectAudio) {
                m_soundEffectAudio = gameObject.AddComponent<AudioSource>();
                m_soundEffectAudio.loop = false;
                m_soundEffectAudio.playOnAwake = false;
            }
            return m_soundEffectAudio;
        }
    }

    public void PlayRandomSoundEffect() {
        m_randEffectCount++;
        if (m_randEffectCount >= randEffectCount) {
            m_randEffectCount = 0;
        }

        if (m_randEffectCount == 0) {
            while (true) {
                var index = UnityEngine.Random.Range(0, soundEffects.Length);
                if (m_soundEffectIndex != index) {
                    m_soundEffectIndex = index;
                    break;
                }
            }
            var clip = Resources.Load<AudioClip>("VO/dress/" + soundEffects[m_soundEffectIndex]);
            soundEffectAudio.PlayOneShot(clip);
        }
    }
    //场景锁
    public void ShowSceneLock(string sceneId, Action onLockRemoved) {
        // A locked scene instantiates the SceneLocked prefab and gives it the scene id and the
        // callback. An unlocked scene runs onLockRemoved at once, if it is not null.
        if (!UnlockManager.instance.GetMapSceneUnlockStatus(sceneId)) {
            var scenelock = Resources.Load<Transform>("SceneLocked");
            var scenelockII = Instantiate(scenelock);
            var scenelockCtrl = scenelockII.GetComponent<ScenLockedController>();
            scenelockCtrl.unlockId = sceneId;
            scenelockCtrl.removed = onLockRemoved;

            var canvasII = GameObject.FindWithTag("Canvas").transform;
            // Set as the first child of the object tagged Canvas, so it draws behind that canvas's
            // other children. Scale and position are reset after reparenting.
            scenelockII.SetParent(canvasII);
            scenelockII.SetAsFirstSibling();
            scenelockII.localScale = Vector3.one;
            scenelockII.localPosition = Vector3.zero;
        }
        else {
            if (onLockRemoved != null) {
                onLockRemoved();
            }
        }
    }

    /// <summary>
    /// Undoes the subscriptions from Start and PreLoadComplete before the base class disposes all
    /// loaded resources.
    /// </summary>
    protected override void OnDestroy() {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_DRESSUP, OnUnlockDressUp);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_MAKEUP, OnUnlockMakeUp);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CARACTERS, OnUnlockCaracters);

        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
        PluginManager.Instance.OnAdsWillRemoveHandler -= OnCandyAdsRemoveHandler;
        base.OnDestroy();
    }
}
