/*
 * Starts from the first scene and waits for the energy data and the common leaderboard. It then
 * checks the server address, the connection, the room size of 4 and the single "Player" entry.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsSheetsFindsServerAndReceivesUserData()
    {
        Scenes.Start();
        var data = Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>();

        RunUntil(() => GameEnergyManager.isInited && data.commonLeaderboard.Count > 0);

        Assert.Equal(Scenes.ServerAddress, PlayerInfoKeeper.serverAdress);
        Assert.True(Singleton<NetworkingBase>.Instance.isConnected);
        Assert.Equal(4, Singleton<SettingsManager>.Instance.roomSettings.maxPlayers);
        Assert.Equal("Player", data.commonLeaderboard.Single().userName);
    }
}
