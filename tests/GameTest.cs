using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, fresh stored values and a game server on this machine.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameServer server;

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        PlayerPrefs.DeleteAll();
        GameServer.StopAll();
        server = GameServer.Start(Scenes.ServerAddress);
        GameEnergyManager.isInited = false;
        Facebook.Unity.FB.hostProfile = null;
        Facebook.Unity.FB.hostError = null;
        Facebook.Unity.FB.hostLoggedIn = false;
        DevToDev.Analytics.hostLog.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    // Runs frames until the condition holds, and fails the test when it never does.
    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        Assert.True(Engine.RunUntil(done, seconds), "condition not reached in " + seconds + " s");
    }
}
