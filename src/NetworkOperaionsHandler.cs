/*
 * Start registers this handler with NetworkingBase and then asks to join the room. HandleEvent is
 * the entry point for each server event: it finds the sender in the players map, which Spawn
 * fills, and dispatches on the event code to GameManager, to the player's NetworkView or to its
 * AbilityView. PlayerJoined, RoomReady and ViewData call SetLastReceiveTime before they are
 * handled, and Update asks GameManager each frame whether the connection has timed out.
 */
using System;
using System.Collections.Generic;
using NetworkBase;
using UnityEngine;

/// <summary>
/// Joins the room of the loaded map and plays its events: spawns and removes the players, hands
/// them their data and ability events, and tells the game of the room's state and finishes.
/// </summary>
public class NetworkOperaionsHandler : MonoBehaviour
{
    public NetworkView playerPrefab;
    /// <summary>
    /// Views of the spawned players by user id, filled by Spawn and used to find the sender of each
    /// event.
    /// </summary>
    public Dictionary<int, NetworkView> players = new Dictionary<int, NetworkView>();

    void Start()
    {
        Singleton<NetworkingBase>.Instance.operationsHandler = this;
        Singleton<NetworkingBase>.Instance.JoinRoom();
    }

    /// <summary>
    /// Skips the timeout check while GameManager or its usersHandler is missing.
    /// </summary>
    void Update()
    {
        var game = Singleton<GameManager>.Instance;
        if (game != null && game.usersHandler != null && game.CheckDisconnectionByTimeOut())
        {
            Singleton<NetworkingBase>.Instance.OnErrorHandled(ErrorCode.internetConnectionLost);
        }
    }

    public void HandleEvent(EventCode code, Dictionary<byte, object> data)
    {
        var game = Singleton<GameManager>.Instance;
        NetworkView player = null;
        object userId;
        // An event with no userId, or from an unknown id, leaves player null, and the cases that
        // need a sender then do nothing. The (int) casts unbox, so ids must arrive boxed as int.
        if (data.TryGetValue((byte)ParameterCode.userId, out userId))
        {
            players.TryGetValue((int)userId, out player);
        }

        switch (code)
        {
            case EventCode.JoinedRoom:
                // JoinedRoom lists everyone in the room. The event's own userId marks which entry
                // becomes the local player.
                Singleton<SettingsManager>.Instance.roomSettings.roomId = (int)data[(byte)ParameterCode.roomId];
                foreach (Dictionary<byte, object> item in (List<object>)data[(byte)ParameterCode.players])
                {
                    Spawn(item, (int)userId);
                }
                break;
            case EventCode.PlayerJoined:
                game.SetLastReceiveTime();
                // Passing -1 as myId makes the newcomer a remote player unless its own id is -1.
                Spawn(data, -1);
                break;
            case EventCode.PlayerLeft:
                if (player != null)
                {
                    game.usersHandler.RemovePlayer((int)userId);
                }
                break;
            case EventCode.RoomReady:
                game.SetLastReceiveTime();
                game.HandleRoomReady();
                break;
            case EventCode.ViewData:
                if (player != null)
                {
                    var viewData = (Dictionary<byte, object>)data[(byte)ParameterCode.data];
                    game.SetLastReceiveTime();
                    player.ReceiveData(viewData);
                    // When key 16 is present in the view data, its value is converted to an int
                    // and passed to the leaderboard update for this user.
                    if (viewData.ContainsKey(16))
                    {
                        game.usersHandler.UpdateLeaderboard((int)userId, Convert.ToInt32(viewData[16]));
                    }
                }
                break;
            case EventCode.AbilityStart:
                if (player != null)
                {
                    // The ability type and listener id unbox from byte. The start then goes to the
                    // sender's AbilityView, with the data passed as received.
                    GetAbilityView(player).ReceiveStartEvent((AbilityType)(byte)data[(byte)ParameterCode.abilityType], (byte)data[(byte)ParameterCode.listenerId], data[(byte)ParameterCode.data]);
                }
                break;
            case EventCode.AbilityAction:
            case EventCode.AbilityStop:
                if (player != null)
                {
                    var type = (AbilityType)(byte)data[(byte)ParameterCode.abilityType];
                    // Copying the parameters leaves the received dictionary unchanged. The
                    // listener id is added under NetParam.LISTENER_ID, where AbilityLauncher looks
                    // up the missile.
                    var parameters = new Dictionary<byte, object>((Dictionary<byte, object>)data[(byte)ParameterCode.data]);
                    parameters[NetParam.LISTENER_ID] = data[(byte)ParameterCode.listenerId];
                    if (code == EventCode.AbilityAction)
                    {
                        GetAbilityView(player).ReceiveActionEvent(type, parameters);
                    }
                    else
                    {
                        GetAbilityView(player).ReceiveStopEvent(type, parameters);
                    }
                }
                break;
            case EventCode.UserFinished:
                if (player != null)
                {
                    game.HandleUserFinished(player.GetComponent<PlayerInfo>());
                }
                break;
            case EventCode.AllUsersFinished:
                var leaderboard = new List<PlayerInfo>();
                // Positions follow the finish order but count only ids found in players. For
                // example, the order 7, 9, 4 with 9 unknown gives 7 position 1 and 4 position 2.
                foreach (var id in (List<object>)data[(byte)ParameterCode.finishOrder])
                {
                    NetworkView finished;
                    if (players.TryGetValue((int)id, out finished))
                    {
                        var info = finished.GetComponent<PlayerInfo>();
                        info.position = leaderboard.Count + 1;
                        leaderboard.Add(info);
                    }
                }
                game.HandleAllUsersAreFinished(leaderboard);
                break;
            case EventCode.CheckPoint:
                // Starts the segment countdown whatever the event carries.
                game.segmentHandler.StartSegmentCountdown();
                break;
        }
    }

    void Spawn(Dictionary<byte, object> data, int myId)
    {
        int id = (int)data[(byte)ParameterCode.userId];
        var view = Instantiate(playerPrefab);
        view.id = id;

        var info = view.GetComponent<PlayerInfo>();
        info.UserId = id;
        info.UserName = (string)data[(byte)ParameterCode.userName];
        info.currentAvatar = (int)data[(byte)ParameterCode.avatarId];

        // Only the entry matching myId becomes local and is stored as NetworkingBase.me.
        view.SetIdentity(id == myId);
        // Dictionary.Add throws on a repeated id, so each user id can be spawned only once.
        players.Add(id, view);
        if (id == myId)
        {
            Singleton<NetworkingBase>.Instance.me = view;
        }
        Singleton<GameManager>.Instance.usersHandler.AddPlayer(info);
    }

    /// <summary>
    /// Returns the first AbilityView among the player's listeners, or null if there is none.
    /// </summary>
    static AbilityView GetAbilityView(NetworkView player)
    {
        foreach (var listener in player.listeners)
        {
            if (listener is AbilityView)
            {
                return listener as AbilityView;
            }
        }
        return null;
    }
}
