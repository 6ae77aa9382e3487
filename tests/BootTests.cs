/*
 * Checks the launch step: a LaunchManager given store ids for both platforms is run on the host
 * loop. The tests then assert which ids become UnlockManager keys, that the saved sound setting
 * reaches AudioListener.volume, and that the game moves on to HomePage through a Loading screen
 * that has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    static LaunchManager CreateLaunch()
    {
        var launch = new GameObject("LaunchManager").AddComponent<LaunchManager>();
        launch.ios_full_version = "ios.full";
        // Padded with spaces; the first test expects UnlockManager.all_dressup to read
        // "ios.dresses" without them.
        launch.ios_all_dresses = " ios.dresses ";
        launch.ios_all_makeup = "ios.makeup";
        launch.ios_no_ads = "ios.noads";
        launch.ios_all_caracter = "ios.characters";
        launch.gp_full_version = "gp.full";
        launch.gp_all_dresses = "gp.dresses";
        launch.gp_all_makeup = "gp.makeup";
        launch.gp_no_ads = "gp.noads";
        launch.gp_all_caracter = "gp.characters";
        return launch;
    }

    [Fact]
    public void Launch_stores_the_ids_and_loads_HomePage_with_the_stored_sound_setting()
    {
        PlayerPrefs.SetInt("audio", 0);
        PlayerPrefs.Save();
        Restart();
        // Launch is build index 0 and HomePage is 1, which the buildIndex check below relies on.
        SceneManager.SetBuildOrder("Launch", "HomePage");
        CreateLaunch();

        HostLoop.Run(1f);
        Assert.Equal("Launch", SceneManager.GetActiveScene().name);
        Assert.Equal("ios.dresses", UnlockManager.all_dressup);
        Assert.Equal(1, PlayerPrefs.GetInt("candyAd"));
        Assert.Equal(0f, AudioListener.volume);

        Assert.True(HostLoop.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 10f));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Loading.current);
        Assert.True(Loading.current.loadingProgressIsEnd);
    }

    [Fact]
    public void Android_takes_the_Google_Play_ids_as_unlock_keys()
    {
        Application.SetPlatform(RuntimePlatform.Android);
        CreateLaunch();
        HostLoop.Frame();

        Assert.Equal("gp.full", UnlockManager.full_version);
        Assert.Equal("gp.characters", UnlockManager.all_caracter);
        // Saving writes 1 under the Google Play key and leaves the iOS key at 0.
        UnlockManager.instance.SaveUnlockAllCaracter();
        Assert.Equal(1, PlayerPrefs.GetInt("gp.characters"));
        Assert.Equal(0, PlayerPrefs.GetInt("ios.characters"));
    }
}
