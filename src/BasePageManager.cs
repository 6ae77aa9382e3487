/*
 * Base page that preloads its listed assets through ResManager and then starts background music.
 * Destroying it disposes all ResManager assets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BasePageManager : MonoBehaviour {
    public AudioClip bgMusic;
    public ResManager.Asset[] preLoadTextures;

    public virtual void StartPreLoad() {
        if (preLoadTextures != null && preLoadTextures.Length > 0) {
            ResManager.Instance.LoadGroup(preLoadTextures, PreLoadComplete);
        }
        else {
            // With nothing listed, completion runs at once with the same null or empty array.
            PreLoadComplete(preLoadTextures);
        }
    }

    public void AddPreloadAssets(List<ResManager.Asset> assets) {
        assets.AddRange(preLoadTextures);
        preLoadTextures = assets.ToArray();
    }

    protected virtual void PreLoadComplete(ResManager.Asset[] assetArray) {
        if (bgMusic) {
            AudioManager.Instance.PlayBgMusic(bgMusic);
        }
    }

    protected virtual void OnDestroy() {
        ResManager.Instance.DisposeAll();
    }

    void OnApplicationQuit() {
        // Ticks count 100 ns, so ×1e-7 gives seconds and /60 gives whole minutes since year 1.
        var time = (int)(System.DateTime.Now.Ticks * 0.0000001 / 60);
        PlayerPrefs.SetInt("emotionTime", time);
        PlayerPrefs.Save();
    }
}
