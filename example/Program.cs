using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the host's part for the launch scene and no more. It points the player's folders at
// its own, sets the build order, creates the launch scene's object with LaunchManager (its inspector ids
// given plain values), drives frames until the Loading that LaunchManager creates has loaded HomePage,
// and prints what it saw.
public static class Program
{
    static readonly string[] Keys = { "candyAd", "audio" };

    public static int Main()
    {
        string root = Path.Combine(Path.GetTempPath(), "salon-example");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "persistent"));
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(root, "streaming"));
        HostLoop.Reset();
        SceneManager.SetBuildOrder("Launch", "HomePage", "Map", "MakeUp", "DressUp", "ShowTime");

        var before = new Dictionary<string, string>();
        foreach (string key in Keys)
        {
            before[key] = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : "(unset)";
        }

        var launch = new GameObject("LaunchManager").AddComponent<LaunchManager>();
        launch.ios_full_version = "salon.full_version";
        launch.ios_all_dresses = "salon.all_dresses";
        launch.ios_all_makeup = "salon.all_makeup";
        launch.ios_no_ads = "salon.no_ads";
        launch.ios_all_caracter = "salon.all_characters";

        bool home = HostLoop.RunUntil(() => SceneManager.GetActiveScene().name == "HomePage", 30f);
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
        foreach (string key in Keys)
        {
            string now = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : "(unset)";
            Console.WriteLine("PlayerPrefs " + key + ": " + before[key] + " -> " + now);
        }
        Console.WriteLine("AudioListener.volume: " + AudioListener.volume);
        HostLoop.Quit();
        return home ? 0 : 1;
    }
}
