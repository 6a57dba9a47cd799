using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using Xunit;

public class NetworkingTests : GameTest
{
    [Fact]
    public void JoiningRoomSpawnsPlayersAndAddsThemToLeaderboard()
    {
        EnterMap();
        var other = Other("Bob");

        var users = Singleton<GameManager>.Instance.usersHandler;
        var players = Camera.main.GetComponent<NetworkOperaionsHandler>().players;
        Assert.Equal(2, players.Count);
        Assert.Equal(new[] { "Player", "Bob" }, users.usersLeaderBoard.Select(u => u.UserName).OrderByDescending(n => n).ToArray());
        Assert.Equal(other.id, players[other.id].GetComponent<PlayerInfo>().UserId);
        Assert.False(players[other.id].isMine);
    }
}
