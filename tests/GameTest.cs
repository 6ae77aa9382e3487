/*
 * Gives each xUnit test a fresh game in its own temp folder. The constructor points the engine's
 * persistent and streaming paths there, resets static state through Restart, sets the scene build
 * order and records logged exceptions. Dispose unhooks the recorder, resets the loop, deletes the
 * folder and fails the test if an exception was logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a fresh player with folders of its own; exceptions the engine logs and swallows fail it.
public abstract class GameTest : IDisposable
{
    protected readonly string root = Path.Combine(Path.GetTempPath(), "salon-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> exceptions = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "persistent"));
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(root, "streaming"));
        Restart();
        SceneManager.SetBuildOrder("Launch", "HomePage", "Map", "MakeUp", "DressUp", "ShowTime");
        Application.logMessageReceived += OnLog;
    }

    // A new run of the program: the engine and the game's static state start over, the files stay.
    protected static void Restart()
    {
        HostLoop.Quit();
        HostLoop.Reset();
        // Empties Messenger's private listener table by reflection, so handlers registered in the
        // last run are not called again.
        var listeners = (System.Collections.IDictionary)typeof(Messenger)
            .GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        listeners.Clear();
        Loading.current = null;
        foreach (var type in new[] { typeof(MainRole), typeof(GameManager) })
        {
            type.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        PluginManager.netAvailable = true;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            exceptions.Add(condition + "\n" + stackTrace);
        }
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        HostLoop.Reset();
        // A folder that cannot be deleted is skipped so the exception check below still runs.
        try { Directory.Delete(root, true); } catch (IOException) { }
        Assert.Empty(exceptions);
    }
}
