/*
 * Drives the race scene through whole races and checks the results. Each test enters a race with
 * EnterRace, adds other players as server peers with Join or Other, and moves time forward with
 * Run or Engine. Checkpoints, obstacles and areas are triggered by sending Unity trigger messages
 * straight to their objects, so no physics contact is needed. The others dictionary is the state
 * the helpers share: Join records a peer's distance, and Run sends that distance again before
 * every frame. Removing a peer from it makes that peer go silent. The tests then read the
 * managers, the UI, the leaderboard and the events each peer received.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Data = System.Collections.Generic.Dictionary<byte, object>;
using MeshType = CollisionDetectionHandler.MeshType;

public class RaceTests : GameTest
{
    // The other players who keep sending their distance each step, as running clients do.
    readonly Dictionary<GameServer.Peer, int> others = new Dictionary<GameServer.Peer, int>();

    /// <summary>
    /// These shorthands look up the singletons again on every access rather than caching them.
    /// </summary>
    static GameManager Game { get { return Singleton<GameManager>.Instance; } }
    static NetworkView Me { get { return Singleton<NetworkingBase>.Instance.me; } }
    static CheckPointHandler CheckPoints { get { return Game.checkpointHandler; } }
    static IngameUIManager UI { get { return Singleton<IngameUIManager>.Instance; } }
    static RoomSettings Room { get { return Singleton<SettingsManager>.Instance.roomSettings; } }

    // The map with its race part; a room of maxPlayers starts as soon as it is full.
    static void EnterRace(int maxPlayers = 4)
    {
        Scenes.Start();
        // Waits for the connection, the energy data and a nonzero room size before the room
        // settings are changed below.
        RunUntil(() => Singleton<NetworkingBase>.Instance.isConnected && GameEnergyManager.isInited && Room.maxPlayers > 0);
        Room.maxPlayers = maxPlayers;
        // With the time-out off, only a full room starts the game; the finishing test turns it
        // back on.
        Room.isStartGameTimeoutEnabled = false;
        Scenes.Map();
        RaceScene.Build();
        // Me stays null until the local networked player exists.
        RunUntil(() => Me != null);
    }

    GameServer.Peer Join(string name, int distance)
    {
        // Recording the distance in others makes Run keep sending it; the send below makes the
        // peer known right away.
        var peer = Other(name);
        others[peer] = distance;
        Send(peer, new Data { { 16, distance } });
        return peer;
    }

    void Run(float seconds)
    {
        // The step count is seconds over the fixed step, rounded to the nearest whole: with a 0.02
        // s step, Run(0.1f) gives 0.1/0.02+0.5 = 5.5, so 5 frames. Zero seconds runs no frame.
        for (int i = (int)(seconds / Time.fixedDeltaTime + 0.5f); i > 0; i--)
        {
            // Every listed peer sends its distance before each frame, so it looks like a running
            // client and is not dropped for silence.
            foreach (var other in others)
            {
                Send(other.Key, new Data { { 16, other.Value } });
            }
            Engine.Frame();
        }
    }

    static void Send(GameServer.Peer peer, Data data)
    {
        // The payload goes under ParameterCode.data, the same entry the animator test reads from
        // the events the peers receive.
        peer.Send(OperationCode.ViewData, new Data { { (byte)ParameterCode.data, data } });
    }

    static NetworkView Copy(GameServer.Peer peer)
    {
        // Looks up the local object that shows this peer, by the peer's id, in the player table of
        // the main camera's handler.
        return Camera.main.GetComponent<NetworkOperaionsHandler>().players[peer.id];
    }

    static Animator Model(NetworkView player)
    {
        return player.transform.Find(GameTags.MODEL_VIEW).GetChild(0).GetComponent<Animator>();
    }

    static bool Got(GameServer.Peer peer, EventCode code)
    {
        // A peer's events pile up, so this tells whether the code was ever received, not whether
        // it arrived last.
        return peer.events.Any(e => (EventCode)e.Key == code);
    }

    // The host's part of a trigger: the player enters checkpoint i, at its place.
    static void Hit(int i, NetworkView player = null)
    {
        player = player ?? Me;
        var checkPoint = CheckPoints.checkPoints[i];
        // The player is moved onto the checkpoint first, so logic that reads the position sees it
        // there when the trigger runs.
        player.transform.position = checkPoint.transform.position;
        checkPoint.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    }

    static void Lap(NetworkView player = null)
    {
        // Hits every checkpoint from 0 upward, which is one full lap in order.
        for (int i = 0; i < RaceScene.CheckPoints.Length; i++)
        {
            Hit(i, player);
        }
    }

    static void Box(Vector3 position, Vector3 size, float angle = 0, string layer = "Default")
    {
        var box = new GameObject("Box").AddComponent<BoxCollider>();
        box.transform.position = position;
        // The angle turns the box about z, so a nonzero angle makes a slope.
        box.transform.rotation = Quaternion.Euler(0, 0, angle);
        box.size = size;
        box.gameObject.layer = LayerMask.NameToLayer(layer);
    }

    [Fact]
    public void CheckPointsCountInOrderOnlyAndTheLastLapFinishes()
    {
        EnterRace();
        var bob = Other("Bob");
        Scenes.Set(CheckPoints, "laps", 2);

        // Hitting checkpoint 1 before 0 is out of order, and Bob's copy hitting 0 does not move
        // the local count, so the count is still 0.
        Hit(1);
        Hit(0, Copy(bob));
        Assert.Equal(0, CheckPoints.GetCurrentCheckPoint());
        Lap();
        // The frame lets the lap text and the distance catch up before they are checked.
        Engine.Frame();
        Assert.Equal(1f, CheckPoints.GetCurrentLap());
        Assert.Equal("2/2", UI.lapText.text);
        Assert.Equal(20, Me.GetComponent<Character>().currentDistance);
        // With two laps set, the first lap must not finish the race; only the second sends
        // UserFinished to Bob.
        Assert.False(Got(bob, EventCode.UserFinished));

        Lap();
        Assert.True(Got(bob, EventCode.UserFinished));
        Assert.True(Game.isFinished);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SpecialBotCountsItsOwnCheckPointsAndDecidesTheDuel(bool botFirst)
    {
        EnterRace();
        Singleton<SettingsManager>.Instance.gameModeSettings.gameMod = GameMode.BotEvent;
        var bot = Object.Instantiate(Camera.main.GetComponent<NetworkOperaionsHandler>().playerPrefab);
        bot.GetComponent<Character>().isSpecialBot = true;

        Hit(0);
        if (!botFirst)
        {
            Hit(1);
            Hit(2);
            Engine.Frame();
        }
        Lap(bot);
        Assert.Equal(botFirst ? 0 : 1, CheckPoints.GetCurrentLap());
        Assert.Equal(botFirst ? 1 : 0, CheckPoints.GetCurrentCheckPoint());
        // The bot's own count goes back to 0 after its lap, apart from mine.
        Assert.Equal(0, CheckPoints.GetCurrentSpecialBotCheckPoint());
        Engine.Frame();

        Assert.Equal(!botFirst, Game.specialEventHandler.isPlayerWon);
        Assert.True(UI.finishPanel.activeSelf);
    }

    [Theory]
    [InlineData(8, 0)]
    [InlineData(12, 1)]
    [InlineData(28, 2)]
    [InlineData(35, 0)]
    public void CurrentCheckPointFollowsThePosition(float x, int expected)
    {
        EnterRace();
        Me.transform.position = new Vector3(x, 1, 0);
        // The checkpoint is worked out again from the position alone. At x 35 it comes back to 0,
        // and the nearest-checkpoint lookup at y -1 agrees in each case.
        CheckPoints.RecalculateCurrentCheckPoint();

        Assert.Equal(expected, CheckPoints.GetCurrentCheckPoint());
        Assert.Equal(expected, CheckPoints.FindNearestCheckPointToPosition(new Vector3(x, -1, 0)));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FinishingTurnsOnSpectatorModeAndAnAILeaves(bool isAI)
    {
        EnterRace();
        Singleton<SettingsManager>.Instance.characterSettings.isAI = isAI;
        var camera = Camera.main.GetComponent<SingleCamera>();

        Lap();
        Assert.True(UI.spectatorPanel.activeSelf);
        Assert.True(camera.isSpectator);
        Assert.Equal(0, camera.cameraOffset.x);
        Assert.True(Game.transform.Find("Sound/GameEnd").GetComponent<SoundController>().isPlaying);
        // The finished player is parked at (40, 5, 0) with its Character disabled.
        Assert.Equal(new Vector3(40, 5, 0), Me.transform.position);
        Assert.False(Me.GetComponent<Character>().enabled);
        Engine.Frame();
        // The spectator camera follows the player plus its offset only after a frame.
        Assert.Equal(Me.transform.position + camera.cameraOffset, camera.transform.position);

        Engine.Run(4.1f);
        // After 4.1 s an AI player goes back to the main menu, while a human stays in the race.
        Assert.Equal(isAI, SceneManager.GetActiveScene().name == "MainMenu");
    }

    [Fact]
    public void OthersArePlacedWhenTheyFinishAndAllFinishedEndsTheRace()
    {
        EnterRace(2);
        HudScene.Build();
        Room.isStartGameTimeoutEnabled = true;
        Room.preGameTimeoutSeconds = 1;
        var bob = Join("Bob", 50);
        var copy = Copy(bob);
        // Bob fills the two-player room, so the waiting window is gone.
        Assert.False(UI.waitingForPlayersWindow.activeSelf);
        // After the one-second pre-game time-out, the game is active and Bob's copy plays its Run
        // animation.
        Run(1.1f);
        Assert.Equal(GameManager.GameState.ActiveGame, Game.gameState);
        Assert.True(Model(copy).GetBool("Run"));

        bob.Send(OperationCode.Finish, null);
        Run(0.1f);
        // Bob's finish parks his copy at the first finish spot and starts the final countdown for
        // the others.
        Assert.Equal(new Vector3(40, 5, 0), copy.transform.position);
        Assert.False(copy.GetComponent<Character>().enabled);
        Assert.True(UI.finalCountDown.activeSelf);

        Lap();
        Run(0.1f);
        Assert.True(UI.finishPanel.activeSelf);
        Assert.False(UI.finalCountDown.activeSelf);
        Assert.Equal(new[] { 2, 1 }, Game.usersHandler.usersLeaderBoard.Select(user => user.points));
        Assert.True(Model(copy).GetBool("Victory"));
        Assert.True(Model(Me).GetBool("Loose"));
        Assert.Equal(new Vector3(41, 4, 0), Me.transform.position);
        Assert.True(Object.FindObjectOfType<FinishPlacer>().transform.Find("Box2").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(GameMode.Multiplayer)]
    [InlineData(GameMode.BotEvent)]
    public void TheLastOneStandingWins(GameMode mode)
    {
        EnterRace(3);
        Singleton<SettingsManager>.Instance.gameModeSettings.gameMod = mode;
        var bob = Join("Bob", 50);
        var carl = Join("Carl", 30);
        Run(0.1f);

        Game.DisqualifyPlayer(bob.id);
        // The id -1 matches no player, so it must not end the race.
        Game.DisqualifyPlayer(-1);
        Assert.False(Game.isFinished);
        Game.DisqualifyPlayer(carl.id);

        var me = Game.usersHandler.GetMyCharInfo();
        Assert.True(me.IsFinished);
        Assert.Equal(1, me.position);
        Assert.True(Got(bob, EventCode.UserFinished));
        Assert.Equal(mode == GameMode.Multiplayer, Game.specialEventHandler.isPlayerWon);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AllDisqualifiedStartsTheNextSegmentAndInTheLastOneFinish(bool toldByOther)
    {
        EnterRace(2);
        var bob = Join("Bob", 50);
        Run(0.1f);
        // Spectator mode is on beforehand, to check that the new segment turns it off.
        UI.SpectatorModOn(true);

        Game.DisqualifyPlayer(Me.id);
        if (toldByOther)
        {
            // In this case Bob announces the segment, so the host must not send a CheckPoint event
            // back to him.
            bob.Send(OperationCode.CheckPoint, null);
        }
        else
        {
            Game.DisqualifyPlayer(bob.id);
        }
        Run(0.1f);
        Assert.Equal(!toldByOther, Got(bob, EventCode.CheckPoint));
        Assert.Equal(GameManager.GameState.SegmentStartCountdown, Game.gameState);
        Assert.All(Game.usersHandler.usersLeaderBoard, user => Assert.False(user.IsPlayerDisqualified));
        Assert.Equal(new[] { 2, 1 }, Game.usersHandler.usersLeaderBoard.Select(user => user.points));
        Assert.False(UI.spectatorPanel.activeSelf);
        Assert.Equal(19, Me.transform.position.x);
        Assert.Equal(1, CheckPoints.GetCurrentCheckPoint());

        Run(Room.preSegmentStartTimeoutSeconds);
        Assert.Equal(GameManager.GameState.ActiveGame, Game.gameState);
        // In the last segment, disqualifying everyone finishes the race instead of starting
        // another segment.
        Game.DisqualifyPlayer(Me.id);
        Game.DisqualifyPlayer(bob.id);
        Assert.True(Game.isFinished);
        Assert.True(Got(bob, EventCode.UserFinished));
    }

    [Theory]
    [InlineData(2, true, true)]
    [InlineData(2, false, false)]
    [InlineData(4, false, true)]
    public void SilenceDropsTheConnectionOnlyInAStartedGame(int maxPlayers, bool otherSends, bool connected)
    {
        EnterRace(maxPlayers);
        // Alone first, for longer than the time-out.
        Engine.Run(5.1f);
        var bob = Join("Bob", 0);
        if (!otherSends)
        {
            others.Remove(bob);
        }
        // 4.9 s of silence is not enough to drop; the next 0.2 s crosses the limit. A silent Bob
        // drops the connection and loads the main menu only in a full, started room. In a room of
        // 4 the game never starts, so it stays connected.
        Run(4.9f);
        Assert.True(Singleton<NetworkingBase>.Instance.isConnected);
        Run(0.2f);

        Assert.Equal(connected, Singleton<NetworkingBase>.Instance.isConnected);
        Assert.Equal(connected, SceneManager.GetActiveScene().name != "MainMenu");
    }

    [Fact]
    public void LeaderboardSortsByDistanceGivesPointsByPositionAndKeepsThemInTheMerge()
    {
        EnterRace();
        var bob = Join("Bob", 50);
        var carl = Join("Carl", 30);
        Run(0.1f);
        var users = Game.usersHandler;
        System.Func<string[]> names = () => users.usersLeaderBoard.Select(user => user.UserName).ToArray();
        // The board sorts by distance, highest first: Bob 50, Carl 30, then the local Player.
        Assert.Equal(new[] { "Bob", "Carl", "Player" }, names());

        users.SetUserPoints();
        others[carl] = 70;
        Run(0.1f);
        // Carl's new distance of 70 reorders the board by distance. Sorting by the points given
        // earlier restores Bob, Carl, Player, with positions 1 to 3.
        Assert.Equal(new[] { "Carl", "Bob", "Player" }, names());
        users.SortBaseOnPoints();
        Assert.Equal(new[] { "Bob", "Carl", "Player" }, names());
        Assert.Equal(new[] { 1, 2, 3 }, users.usersLeaderBoard.Select(user => user.position));

        Game.DisqualifyPlayer(carl.id);
        others[carl] = 100;
        Run(0.1f);
        // Carl is disqualified, so his distance of 100 does not move him ahead of Bob.
        Assert.Equal(new[] { "Bob", "Carl", "Player" }, names());

        bob.Send(OperationCode.Finish, null);
        carl.Send(OperationCode.Finish, null);
        Lap();
        Run(0.1f);
        // After all finish, the points are Bob 4, Carl 0 (still disqualified) and Player 2.
        Assert.Equal(new[] { 4, 0, 2 }, users.usersLeaderBoard.Select(user => user.points));
    }

    [Fact]
    public void AnimatorSendsOnlyChangesAndTheRemoteCopyAppliesThem()
    {
        EnterRace();
        var bob = Other("Bob");
        var mine = Model(Me);
        var view = mine.GetComponent<AnimatorView>();
        int index = System.Array.IndexOf(Me.listeners, view);
        // Reads the last ViewData event Bob received, then its data table, then the entry for the
        // animator view's listener index.
        System.Func<Data> sent = () => (Data)((Data)bob.events.Last(e => e.Key == (byte)EventCode.ViewData).Value[(byte)ParameterCode.data])[(byte)index];

        Engine.Frame();
        // The first frame sends every parameter. The next frame sends none, because nothing
        // changed.
        Assert.Equal(mine.parameterCount, sent().Count);
        Engine.Frame();
        Assert.Empty(sent());

        mine.SetBool("Run", true);
        mine.SetFloat("Speed", 3);
        mine.SetTrigger("Hit");
        // The trigger is cached before SetBool clears it, so Hit is still sent as a change.
        view.CacheTriggers();
        mine.SetBool("Hit", false);
        Engine.Frame();
        var changes = sent();
        Assert.Equal(new[] { "Run", "Speed", "Hit" }, changes.Keys.Select(key => mine.GetParameter(key).name));

        var remote = Model(Copy(bob));
        // A curve-controlled Speed is not taken from the message, so it stays 0 while Run and Hit
        // are applied.
        remote.SetCurveControlled("Speed");
        Send(bob, new Data { { (byte)index, changes } });
        Engine.Frame();
        Assert.True(remote.GetBool("Run"));
        Assert.True(remote.GetBool("Hit"));
        Assert.Equal(0, remote.GetFloat("Speed"));
    }

    [Fact]
    public void RunningIntoAnObstacleIsToldForTheLocalCharacterOnly()
    {
        EnterRace();
        var hits = new List<ObstacleTypeEnum>();
        Game.obstacleHandler.onCharacterHit += hits.Add;
        var spikes = Object.FindObjectOfType<Obstacle>();
        spikes.type = ObstacleTypeEnum.Saw;

        foreach (var player in new[] { Copy(Other("Bob")), Me })
        {
            spikes.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        }
        // Only the local character raises onCharacterHit, so Bob's copy adds nothing and one Saw
        // is recorded.
        Assert.Equal(new[] { ObstacleTypeEnum.Saw }, hits);
    }

    /// <summary>
    /// The force is (forceX, 1). Without velocity it gives (2, 1), and forceX 8 gives (5, 1). Based
    /// on velocity, (2, 1) gives (-2, 0), and ignoring values below zero gives (0, 0).
    /// </summary>
    [Theory]
    [InlineData(false, ForceArea.IgnoreVelocityType.None, 2, 2, 1)]
    [InlineData(false, ForceArea.IgnoreVelocityType.None, 8, 5, 1)]
    [InlineData(true, ForceArea.IgnoreVelocityType.None, 2, -2, 0)]
    [InlineData(true, ForceArea.IgnoreVelocityType.LessThanZero, 2, 0, 0)]
    public void ForceAreaPushesThePlayerInsideAndThePushFadesAfter(bool basedOnVelocity, ForceArea.IgnoreVelocityType ignore, float forceX, float speedX, float speedY)
    {
        EnterRace();
        var area = Object.FindObjectOfType<ForceArea>();
        Scenes.Set(area, "force", new Vector2(forceX, 1));
        Scenes.Set(area, "turnOffGravity", true);
        Scenes.Set(area, "fadeSpeed", 10f);
        area.isBasedOnVelocity = basedOnVelocity;
        area.ignoreVelocity = ignore;
        var body = Me.gameObject.AddComponent<Rigidbody>();
        var handler = Me.GetComponent<ForceAreaHandler>();
        var collider = Me.GetComponent<Collider>();

        area.transform.position += Vector3.left * 0.1f;
        Engine.Frame();
        area.gameObject.SendMessage("OnTriggerStay", collider);
        Assert.Equal(speedX, handler.force.x);
        Assert.Equal(speedY, handler.force.y);
        Assert.False(body.useGravity);
        float x = Me.transform.position.x;
        Engine.Frame();
        // With gravity off, one step moves the player by speedX times the fixed step.
        Assert.Equal(x + speedX * Time.fixedDeltaTime, Me.transform.position.x, 4);

        area.gameObject.SendMessage("OnTriggerExit", collider);
        Assert.True(body.useGravity);
        float speed = handler.force.magnitude;
        Engine.Frame();
        // The 0.2 is fadeSpeed 10 times a 0.02 s step, and Max keeps the fade from going below
        // zero. One second fades it out fully.
        Assert.Equal(Mathf.Max(0, speed - 0.2f), handler.force.magnitude, 4);
        Engine.Run(1);
        Assert.Equal(0, handler.force.magnitude);
    }

    [Fact]
    public void JumpPlatformLaunchesOnlyTheLocalPlayerToItsEndPoint()
    {
        EnterRace();
        var bob = Copy(Other("Bob"));
        var platform = Object.FindObjectOfType<JumpPlatform>();
        platform.startSpeed = 1;

        foreach (var player in new[] { Me, bob })
        {
            player.transform.position = platform.transform.position;
            platform.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        }
        Engine.Frame();
        // Only the local player moves: after one frame it is startSpeed away from the platform.
        // After 0.5 s it is at the end point (9, 6, 0), while Bob's copy stays on the platform.
        Assert.Equal(platform.startSpeed, (Me.transform.position - platform.transform.position).magnitude, 4);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(9, 6, 0), Me.transform.position);
        Assert.Equal(platform.transform.position, bob.transform.position);
    }

    [Theory]
    [InlineData(-20, 2.6f, 0, -0.6f, -20, -0.5f, -20, 0.5f)]
    [InlineData(-18.1f, 0, 0.6f, 0, -15, 0, -16, 0)]
    [InlineData(-21.9f, 0, -0.6f, 0, -25, 0, -24, 0)]
    public void ExtrapolationCompensatorStopsASyncedObjectAtGroundAndWalls(float x, float y, float dx, float dy, float boxX, float boxY, float endX, float endY)
    {
        EnterRace();
        var bob = Other("Bob");
        var copy = Copy(bob);
        copy.gameObject.AddComponent<ExtrapolationCompensator>();
        // A flat 4-by-1 box acts as ground when nothing moves along x; otherwise a 1-by-4 box acts
        // as a wall.
        Box(new Vector3(boxX, boxY, 0), dx == 0 ? new Vector3(4, 1, 1) : new Vector3(1, 4, 1));
        int index = System.Array.IndexOf(copy.listeners, copy.GetComponent<TransformView>());

        for (int i = 0; i < 2; i++)
        {
            var position = new Vector3(x + dx * i, y + dy * i, 0);
            // The TransformView entry carries the position under key 0 and the rotation under key
            // 1. Two updates one frame apart set the motion that is extrapolated.
            Send(bob, new Data { { (byte)index, new Data { { 0, position.ToArray() }, { 1, Quaternion.identity.ToArray() } } } });
            Engine.Frame();
        }
        Engine.Run(0.3f);
        // Falling by 0.6 per frame stops at y 0.5 above ground at -0.5. Moving ±0.6 per frame
        // toward walls at x -15 and -25 stops at -16 and -24.
        Assert.Equal(endX, copy.transform.position.x, 3);
        Assert.Equal(endY, copy.transform.position.y, 3);
    }

    [Theory]
    [InlineData(1, 0, "Default", false, 1, MeshType.Ground)]
    [InlineData(1, 20, "Default", false, 1, MeshType.SlopeLeft)]
    [InlineData(1, -20, "Raycast:IgnoreWall", false, 1, MeshType.SlopeRight)]
    [InlineData(-1, 20, "Default", false, 1, MeshType.SlopeRight)]
    [InlineData(-1, 0, "Default", true, 1, MeshType.GroundAndWall)]
    [InlineData(1, 0, "Raycast:IgnoreGround", true, 1, MeshType.Wall)]
    [InlineData(1, 0, "Raycast:IgnoreGround", true, -1, MeshType.None)]
    public void CollisionDetectionClassifiesGroundSlopesAndWalls(int gravity, float slope, string groundLayer, bool wall, float move, MeshType expected)
    {
        EnterRace();
        Me.GetComponent<Character>().gravityDirection = gravity;
        Me.transform.position = new Vector3(-40, 0, 0);
        // The ground box sits 0.8 below the player, or above it when gravity is -1. It is tilted
        // by slope and put on the given layer.
        Box(new Vector3(-40, -0.8f * gravity, 0), new Vector3(4, 0.2f, 1), slope, groundLayer);
        if (wall)
        {
            Box(new Vector3(-39.4f, 0, 0), new Vector3(0.2f, 0.5f, 1));
        }

        // Flat ground gives Ground, and +20 gives SlopeLeft. A -20 slope on IgnoreWall, or a +20
        // slope under flipped gravity, gives SlopeRight. Ground plus wall gives GroundAndWall, a
        // wall over IgnoreGround gives Wall, and moving away from it gives None.
        Assert.Equal(expected, Me.GetComponent<CollisionDetectionHandler>().GetMeshType(move));
    }
}
