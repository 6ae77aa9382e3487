/*
 * Three checks of shared services run on the host loop: Messenger dispatch by event name, a
 * Loading screen's delay, scene change and removal, and AudioManager keeping one AudioSource per
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void Messenger_reaches_listeners_by_name_and_survives_removal_while_dispatching()
    {
        var calls = new List<string>();
        System.Action second = () => calls.Add("second");
        System.Action first = null;
        // first removes second while GO_TO_NEXT is being dispatched. second still runs on that
        // dispatch but not on the next one, which gives first, second, first; NOBODY and the extra
        // arguments change nothing.
        first = () => { calls.Add("first"); Messenger.RemoveListener("GO_TO_NEXT", second); };
        Messenger.AddListener("GO_TO_NEXT", first);
        Messenger.AddListener("GO_TO_NEXT", second);
        Messenger.AddListener("OTHER", () => calls.Add("other"));

        Messenger.DispatchEvent("NOBODY");
        Messenger.DispatchEvent("GO_TO_NEXT", 1f, "payload");
        Messenger.DispatchEvent("GO_TO_NEXT");

        Assert.Equal(new[] { "first", "second", "first" }, calls);
    }

    [Fact]
    public void Loading_waits_its_delay_loads_the_scene_then_removes_itself()
    {
        var loading = Object.Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Map";
        loading.delay = 1f;
        var order = new List<string>();
        loading.OnLoadEnd += l => order.Add("end " + SceneManager.GetActiveScene().name);
        loading.OnRemoved += l => order.Add("removed " + (Loading.current == null));

        // 0.8 s is short of the 1 s delay, so the scene is still Launch.
        HostLoop.Run(0.8f);
        Assert.Equal("Launch", SceneManager.GetActiveScene().name);
        Assert.Same(loading, Loading.current);

        Assert.True(HostLoop.RunUntil(() => loading.loadingProgressIsEnd, 5f));
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.True(loading);
        loading.Remove();
        HostLoop.Frame();

        Assert.False(loading);
        // OnLoadEnd fires with Map already active, and OnRemoved fires only once Loading.current
        // has been cleared.
        Assert.Equal(new[] { "end Map", "removed True" }, order);
    }

    [Fact]
    public void AudioManager_stops_music_by_id_and_by_path_and_releases_ended_effects()
    {
        var audio = AudioManager.Instance;
        string first = audio.PlayMusic("Tools/brush");
        string second = audio.PlayMusic("Tools/brush");
        audio.PlayMusic("VO/map/hello");
        audio.PlaySoundEffect("UI/button36", 1f, 0f, false);
        // Four sources: two for the same music path, one more music and one effect.
        Assert.Equal(4, audio.GetComponents<AudioSource>().Length);

        audio.StopMusicByGUID(first);
        HostLoop.Frame();
        Assert.Equal(3, audio.GetComponents<AudioSource>().Length);

        audio.StopMusicByPath("Tools/brush");
        // Stopping by path ends the remaining brush source, and within 2 s the finished effect's
        // source is released too, which leaves only the hello music.
        HostLoop.Run(2f);
        var left = audio.GetComponents<AudioSource>();
        Assert.Single(left);
        Assert.Equal("VO/map/hello", left[0].clip.name);
        Assert.True(left[0].isPlaying);
        Assert.NotEqual(first, second);
    }
}
