/*
 * Startup scene controller. It sets the frame rate and single-touch input, copies the store
 * product ids entered in the Inspector into UnlockManager's static keys, and registers a callback
 * with the plugin's network check. When that callback runs, Next stores an ad flag, applies saved
 * audio settings and waits a few seconds. It then reports game entry and spawns a Loading2 loader
 * whose next scene is HomePage.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using BubbleMerge;
using UnityEngine.SceneManagement;

public class LaunchManager : MonoBehaviour
{
    [Header("Download link")]
    public string ios_link = string.Empty;
    public string gp_link = string.Empty;
    public string amazon_link = string.Empty;

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_dresses = string.Empty;
    public string ios_all_makeup = string.Empty;
    public string ios_no_ads = string.Empty;
    public string ios_all_caracter = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_dresses = string.Empty;
    public string gp_all_makeup = string.Empty;
    public string gp_no_ads = string.Empty;
    public string gp_all_caracter = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_dresses = string.Empty;
    public string amazon_all_makeup = string.Empty;
    public string amazon_no_ads = string.Empty;
    public string amazon_all_caracter = string.Empty;

    [Header("Other"), Range(0.1f, 1f)]
    public float bgVolume = 1f;

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        // The iOS ids are assigned first as defaults. UnlockManager uses these strings as
        // PlayerPrefs keys, so the chosen ids decide where purchases are recorded. Trim drops
        // stray spaces typed in the Inspector.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_dressup = ios_all_dresses.Trim();
        UnlockManager.all_makeup = ios_all_makeup.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        UnlockManager.all_caracter = ios_all_caracter.Trim();

        if (Application.platform == RuntimePlatform.Android)
        {
            int uiQualityLevel = 32;
            if (uiQualityLevel == 32)
            {
                // On Android the Google Play ids and download link replace the iOS defaults set
                // above.
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_dressup = gp_all_dresses.Trim();
                UnlockManager.all_makeup = gp_all_makeup.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
                UnlockManager.downloadLink = gp_link.Trim();
                UnlockManager.all_caracter = gp_all_caracter.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_dressup = amazon_all_dresses.Trim();
                UnlockManager.all_makeup = amazon_all_makeup.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
                UnlockManager.downloadLink = amazon_link.Trim();
                UnlockManager.all_caracter = amazon_all_caracter.Trim();
            }
        }

        // Nothing after this point runs until the plugin invokes the callback; its string argument
        // is ignored.
        PluginManager.Instance.AddNetworkCheckCallBack(delegate(string obj) { StartCoroutine(Next()); });
    }

    IEnumerator Next()
    {
        PlayerPrefs.SetInt("candyAd", 1);
        yield return new WaitForSeconds(0.12f);

        // The saved int becomes the listener volume, with a default of 1 when no value was stored.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        // Together with the first wait, this delays the loader by about 4.62 seconds after the
        // network callback.
        yield return new WaitForSeconds(4.5f);
        ADFix.GlobalManager.Instance.SendEnterGame();
        // Loading2 must exist under a Resources folder with a Loading component, otherwise this
        // line fails.
        var loading = Instantiate(Resources.Load<Loading>("Loading2"));
        loading.showLoadingAlways = false;
        loading.nextScene = "HomePage";
    }
}
