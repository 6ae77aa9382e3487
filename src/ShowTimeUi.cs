/*
 * Handles the back and next buttons: each disables both buttons, plays a sound, then after a short
 * delay spawns a loading screen aimed at its target scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowTimeUi : CommonUIManager
{
    public Button btn1;
    public Button btn2;

    public void OnClickShowTimeBack()
    {
        // Disabling both buttons stops a second click from queuing another delayed scene load.
        btn1.enabled = false;
        btn2.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_back", 1f, 0f, true);
        AfterTime(0.75f, () =>
        {
            var loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "DressUp";
        });
    }

    public void OnClickShowTimeNext()
    {
        btn1.enabled = false;
        btn2.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_next", 1f, 0f, true);
        AfterTime(0.66f, () =>
        {
            PlayerPrefs.SetInt("candyAd", 1);
            // Only the next path clears these flags on the shared MainRole.
            MainRole.Instance.isDressUpChange = false;
            MainRole.Instance.isMakeUpChange = false;
            var loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "Map";
        });
    }
}
