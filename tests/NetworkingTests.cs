/*
 * Covers what happens in a room: players joining and leaving, the countdown when the room fills,
 * sending and following character state, finishing, and dropping the connection when echoes stop.
 * Most tests enter a map, add a second player named Bob through Other, send operations as Bob and
 * run frames, then check the room's player table, the users leaderboard and the events Bob
 * received. Room reads the operations handler on the main camera and Users the game manager's
 * users handler, each time they are used.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NetworkingTests : GameTest
{
    static NetworkOperaionsHandler Room
    {
        get { return Camera.main.GetComponent<NetworkOperaionsHandler>(); }
    }

    static UsersHandler Users
    {
        get { return Singleton<GameManager>.Instance.usersHandler; }
    }

    [Fact]
    public void JoiningRoomSpawnsPlayersAndAddsThemToLeaderboard()
    {
        EnterMap();
        int joins = 0;
        Singleton<NetworkingBase>.Instance.OnSomeoneJoinRoom += data => joins++;

        var other = Other("Bob");

        // Bob's arrival raises the join event once, and the room then holds both players.
        Assert.Equal(1, joins);
        Assert.Equal(2, Room.players.Count);
        Assert.True(Singleton<NetworkingBase>.Instance.me.isMine);
        Assert.False(Room.players[other.id].isMine);
        Assert.Equal("Bob", Room.players[other.id].GetComponent<PlayerInfo>().UserName);
        Assert.Equal(new[] { "Bob", "Player" }, Users.usersLeaderBoard.Select(u => u.UserName).OrderBy(n => n));
    }

    [Theory]
    [InlineData(GameManager.GameState.WaitingForPlayers, 1)]
    [InlineData(GameManager.GameState.ActiveGame, 2)]
    public void LeavingRemovesPlayerOnlyBeforeStart(GameManager.GameState state, int playersLeft)
    {
        EnterMap();
        var other = Other("Bob");
        Singleton<GameManager>.Instance.gameState = state;
        Users.OnPlayerRemoved += player => { };

        other.Send(OperationCode.LeaveRoom, null);
        Engine.Frame();

        // Before the start a leaving player is removed from both lists; during the game both
        // players stay.
        Assert.Equal(playersLeft, Users.usersLeaderBoard.Count);
        Assert.Equal(playersLeft, Room.players.Count);
    }

    [Fact]
    public void FullRoomStartsCountdownAndLogOutLeavesRoom()
    {
        // Setting two players before entering lets Bob fill the room.
        EnterMap(() => Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = 2);
        Assert.Equal(GameManager.GameState.WaitingForPlayers, Singleton<GameManager>.Instance.gameState);

        var other = Other("Bob");
        Engine.Frame();
        Assert.Equal(GameManager.GameState.StartCountdown, Singleton<GameManager>.Instance.gameState);

        Singleton<NetworkingBase>.Instance.SendLogOut();
        // Logging out makes Bob receive the player-left event.
        Assert.Contains(other.events, e => e.Key == (byte)EventCode.PlayerLeft);
    }

    [Fact]
    public void StateIsSentEachStepAndRemoteCopiesFollowIt()
    {
        EnterMap();
        var other = Other("Bob");
        var me = Singleton<NetworkingBase>.Instance.me;
        me.GetComponent<Character>().currentDistance = 7;
        me.transform.position = new Vector3(1, 2, 0);
        other.events.Clear();
        Engine.Frame();

        var sent = (Dictionary<byte, object>)other.events.Last(e => e.Key == (byte)EventCode.ViewData).Value[(byte)ParameterCode.data];
        // Key 16 carries the current distance.
        Assert.Equal(7, sent[16]);
        int transformIndex = System.Array.IndexOf(me.listeners, me.GetComponent<TransformView>());
        // The transform view's data sits under its index in the listeners array, with the position
        // as three floats under key 0.
        Assert.Equal(new[] { 1f, 2f, 0f }, ((Dictionary<byte, object>)sent[(byte)transformIndex])[0]);

        var remote = Room.players[other.id];
        // Two updates at x 10 and then 11 give the remote copy a speed to extrapolate from.
        foreach (var x in new[] { 10f, 11f })
        {
            var transformData = new Dictionary<byte, object> { { 0, new Vector3(x, 0, 0).ToArray() }, { 1, Quaternion.identity.ToArray() } };
            var data = new Dictionary<byte, object> { { (byte)transformIndex, transformData }, { 16, 50 } };
            other.Send(OperationCode.ViewData, new Dictionary<byte, object> { { (byte)ParameterCode.data, data } });
            Engine.Frame();
        }

        Assert.Equal(50, remote.GetComponent<PlayerInfo>().UserDistance);
        // With 50 against the local 7, the remote player ranks first.
        Assert.Equal(1, remote.GetComponent<PlayerInfo>().position);
        float extrapolated = remote.transform.position.x;
        // The copy is moved beyond the last received x and keeps moving on the next frame.
        Assert.True(extrapolated > 11f);
        Engine.Frame();
        Assert.True(remote.transform.position.x > extrapolated);

        remote.GetComponent<TransformView>().ResetExtrapolation();
        extrapolated = remote.transform.position.x;
        Engine.Frame();
        // After a reset the copy stays where it is.
        Assert.Equal(extrapolated, remote.transform.position.x);
    }

    [Fact]
    public void FinishesReachOthersAndAllFinishedGivesFinalLeaderboard()
    {
        EnterMap();
        var other = Other("Bob");
        var game = Singleton<GameManager>.Instance;
        var finished = new List<PlayerInfo>();
        game.OnSomeoneFinished += finished.Add;
        game.OnUserFinished += () => { };
        game.OnAllUsersAreFinished += () => { };

        other.Send(OperationCode.Finish, null);
        Engine.Frame();
        Assert.Equal("Bob", finished.Single().UserName);

        Singleton<NetworkingBase>.Instance.SendFinishEvent();
        // The local finish is sent to Bob and then handled, which ends the game for all.
        game.HandleUserFinished();
        Engine.Frame();

        Assert.Contains(other.events, e => e.Key == (byte)EventCode.UserFinished);
        Assert.Equal(GameManager.GameState.AllUsersAreFinished, game.gameState);
        var board = Users.usersLeaderBoard.OrderBy(u => u.position).ToList();
        Assert.Equal(new[] { "Bob", "Player" }, board.Select(u => u.UserName));
        Assert.All(board, u => Assert.True(u.IsFinished));
        // Bob finished first and gets 4 points, the player 3.
        Assert.Equal(new[] { 4, 3 }, board.Select(u => u.points));
    }

    [Fact]
    public void LostEchoDropsConnectionAfterTenSeconds()
    {
        Scenes.Start();
        RunUntil(() => Singleton<NetworkingBase>.Instance.isConnected);
        server.echo = false;

        // With echoes off the connection holds at nine seconds and is gone after eleven, and the
        // main menu is loaded.
        Engine.Run(9);
        Assert.True(Singleton<NetworkingBase>.Instance.isConnected);
        Engine.Run(2);

        Assert.False(Singleton<NetworkingBase>.Instance.isConnected);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
