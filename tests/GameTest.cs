using System;
using System.Collections.Generic;
using NetworkBase;
using System.IO;
using System.Reflection;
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
        UnityEngine.Advertisements.Advertisement.HostReset();
        Facebook.Unity.FB.HostReset();
        Facebook.Unity.FB.hostFriends.Clear();
        Facebook.Unity.FB.hostProfile = null;
        Facebook.Unity.FB.hostError = null;
        Facebook.Unity.FB.hostLoggedIn = false;
        DevToDev.Analytics.hostLog.Clear();
        UnityEngine.Purchasing.UnityPurchasing.hostPrices.Clear();
        // A fresh run: no store yet.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    // The start scene with its sheets and server, then a map whose room holds the local player;
    // beforeMap changes the settings first, as a build or the menus would.
    protected static void EnterMap(Action beforeMap = null)
    {
        Scenes.Start();
        RunUntil(() => Singleton<NetworkingBase>.Instance.isConnected && GameEnergyManager.isInited && Singleton<SettingsManager>.Instance.roomSettings.maxPlayers > 0);
        if (beforeMap != null)
        {
            beforeMap();
        }
        Scenes.Map();
        RunUntil(() => Singleton<NetworkingBase>.Instance.me != null);
    }

    // Another game client, logged in to the server as the real one would; it joins the local room.
    protected static GameServer.Peer Other(string name)
    {
        var peer = GameServer.Connect(Scenes.ServerAddress);
        peer.Send(OperationCode.Login, new Dictionary<byte, object> { { (byte)ParameterCode.deviceId, name }, { (byte)ParameterCode.userName, name }, { (byte)ParameterCode.avatarId, 1 } });
        var room = Singleton<SettingsManager>.Instance.roomSettings;
        peer.Send(OperationCode.JoinRoom, new Dictionary<byte, object> { { (byte)ParameterCode.roomId, room.roomId }, { (byte)ParameterCode.mapName, room.mapName }, { (byte)ParameterCode.maxPlayers, room.maxPlayers } });
        Engine.Frame();
        return peer;
    }

    // Runs frames until the condition holds, and fails the test when it never does.
    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        Assert.True(Engine.RunUntil(done, seconds), "condition not reached in " + seconds + " s");
    }
}
