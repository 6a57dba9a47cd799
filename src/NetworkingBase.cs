/*
 * Owns the one server connection. Connect opens a peer and logs in. While a peer exists, Update
 * sends an echo every echoInterval seconds and calls peer.Service, and incoming events reach
 * OnEvent through the peer's onEvent. OnEvent sends each code it names to the matching public
 * action, and every other code to operationsHandler. The Send helpers build byte-keyed parameter
 * dictionaries and drop them without error while there is no peer. The peer field is the only
 * connection state: OnErrorHandled clears it, which stops Update's work and makes isConnected
 * false.
 */
using System;
using System.Collections.Generic;
using NetworkBase;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The connection to the game server. Lobby events go to the actions below; room events go to the
/// NetworkOperaionsHandler of the loaded map.
/// </summary>
public class NetworkingBase : Singleton<NetworkingBase>
{
    /// <summary>
    /// The local player's view: Obstacle compares entering colliders with its object,
    /// SegmentHandler moves it between segments and SingleCamera follows it.
    /// </summary>
    public NetworkView me;
    public string userName = "Player";
    /// <summary>
    /// Seconds between echo requests, counted from the frame that sent the last one. With 1, an
    /// echo sent at 10.2 s is followed by the next on the first frame at or after 11.2 s.
    /// </summary>
    public float echoInterval = 1;

    /// <summary>
    /// Lobby actions. OnEvent calls each one with the event's data dictionary, and only when it is
    /// set.
    /// </summary>
    public Action<Dictionary<byte, object>> OnSomeoneJoinRoom;
    public Action<Dictionary<byte, object>> OnRefreshUserData;
    public Action<Dictionary<byte, object>> OnRefreshNonConsumablePurchases;
    public Action<Dictionary<byte, object>> OnInitPurchse;
    public Action<Dictionary<byte, object>> OnBeginPurchse;
    public Action<Dictionary<byte, object>> OnCommonLeaderboard;
    public Action<Dictionary<byte, object>> OnFriendsLeaderboard;
    public Action<Dictionary<byte, object>> OnFindRoomResponse;
    /// <summary>
    /// OnEvent never calls this. NetworkView calls it with each fixed step's listener data, just
    /// before SendViewData.
    /// </summary>
    public Action<Dictionary<byte, object>> OnViewDataSend;
    public Action OnTransactionPauseStarted;
    public Action OnEcho;

    /// <summary>
    /// Receives room events. A code that OnEvent does not name goes here only while this is set,
    /// and is otherwise lost.
    /// </summary>
    public NetworkOperaionsHandler operationsHandler;

    /// <summary>
    /// Null whenever there is no connection. isConnected, Update, Send and OnErrorHandled all test
    /// it.
    /// </summary>
    GameServer.Peer peer;
    /// <summary>
    /// Starts at 0, so the first Update after connecting sends an echo at once.
    /// </summary>
    float nextEchoTime;
    /// <summary>
    /// Kept so that Connect can attach the id again right after the login.
    /// </summary>
    string facebookId;

    public bool isConnected
    {
        get { return peer != null; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Connect(string address)
    {
        peer = GameServer.Connect(address);
        if (peer == null)
        {
            Debug.LogError("No game server at " + address);
            return;
        }
        peer.onEvent = OnEvent;
        // Login is sent before the id attach below, so the server gets the login first on each new
        // connection.
        Send(OperationCode.Login, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.deviceId, SystemInfo.deviceUniqueIdentifier },
            { (byte)ParameterCode.userName, userName },
            { (byte)ParameterCode.avatarId, PlayerInfoKeeper.avatarId }
        });
        if (facebookId != null)
        {
            AttachFacebookIdToCurrentDevice(facebookId);
        }
    }

    void Update()
    {
        if (peer == null)
        {
            return;
        }
        if (Time.time >= nextEchoTime)
        {
            nextEchoTime = Time.time + echoInterval;
            Send(OperationCode.Echo, null);
        }
        peer.Service();
    }

    /// <summary>
    /// The lobby codes map one to one onto actions. Echo and TransactionPauseStarted call actions
    /// that take no data.
    /// </summary>
    void OnEvent(byte code, Dictionary<byte, object> data)
    {
        switch ((EventCode)code)
        {
            case EventCode.UserData:
                Raise(OnRefreshUserData, data);
                break;
            case EventCode.NonConsumablePurchases:
                Raise(OnRefreshNonConsumablePurchases, data);
                break;
            case EventCode.CommonLeaderboard:
                Raise(OnCommonLeaderboard, data);
                break;
            case EventCode.FriendsLeaderboard:
                Raise(OnFriendsLeaderboard, data);
                break;
            case EventCode.FindRoomResponse:
                Raise(OnFindRoomResponse, data);
                break;
            case EventCode.InitPurchase:
                Raise(OnInitPurchse, data);
                break;
            case EventCode.BeginPurchase:
                Raise(OnBeginPurchse, data);
                break;
            case EventCode.Echo:
                if (OnEcho != null)
                {
                    OnEcho();
                }
                break;
            case EventCode.TransactionPauseStarted:
                if (OnTransactionPauseStarted != null)
                {
                    OnTransactionPauseStarted();
                }
                break;
            default:
                if (operationsHandler != null)
                {
                    operationsHandler.HandleEvent((EventCode)code, data);
                }
                // PlayerJoined goes to both receivers, first the room handler and then
                // OnSomeoneJoinRoom. OnSomeoneJoinRoom still fires when no handler is set.
                if ((EventCode)code == EventCode.PlayerJoined)
                {
                    Raise(OnSomeoneJoinRoom, data);
                }
                break;
        }
    }

    /// <summary>
    /// Skips a null action, so an event nobody listens to is dropped.
    /// </summary>
    static void Raise(Action<Dictionary<byte, object>> handler, Dictionary<byte, object> data)
    {
        if (handler != null)
        {
            handler(data);
        }
    }

    /// <summary>
    /// With no peer the operation is dropped. Calls made before Connect, after a failed Connect or
    /// after an error send nothing.
    /// </summary>
    void Send(OperationCode code, Dictionary<byte, object> parameters)
    {
        if (peer != null)
        {
            peer.Send(code, parameters);
        }
    }

    public void SendFindRoom(List<string> mapsPool)
    {
        Send(OperationCode.FindRoom, new Dictionary<byte, object> { { (byte)ParameterCode.mapsPool, mapsPool } });
    }

    public void JoinRoom()
    {
        // Reads the room settings at call time, so any change made before JoinRoom is what gets
        // sent.
        var settings = Singleton<SettingsManager>.Instance.roomSettings;
        Send(OperationCode.JoinRoom, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.roomId, settings.roomId },
            { (byte)ParameterCode.mapName, settings.mapName },
            { (byte)ParameterCode.maxPlayers, settings.maxPlayers }
        });
    }

    public void SendViewData(Dictionary<byte, object> data)
    {
        // NetworkView's whole listener dictionary is nested as one value under the data key.
        Send(OperationCode.ViewData, new Dictionary<byte, object> { { (byte)ParameterCode.data, data } });
    }

    public void SendAbilityStart(AbilityType type, byte listenerId, object transformData)
    {
        Send(OperationCode.AbilityStart, AbilityParameters(type, listenerId, transformData));
    }

    public void SendAbilityAction(AbilityType type, byte listenerId, Dictionary<byte, object> parameters)
    {
        Send(OperationCode.AbilityAction, AbilityParameters(type, listenerId, parameters));
    }

    public void SendAbilityStop(AbilityType type, byte listenerId, Dictionary<byte, object> parameters)
    {
        Send(OperationCode.AbilityStop, AbilityParameters(type, listenerId, parameters));
    }

    /// <summary>
    /// Shared layout for the start, action and stop operations. The enum type is narrowed to a
    /// byte, and data may be a transform payload or a parameter map.
    /// </summary>
    static Dictionary<byte, object> AbilityParameters(AbilityType type, byte listenerId, object data)
    {
        return new Dictionary<byte, object>
        {
            { (byte)ParameterCode.abilityType, (byte)type },
            { (byte)ParameterCode.listenerId, listenerId },
            { (byte)ParameterCode.data, data }
        };
    }

    /// <summary>
    /// Finish, CheckPoint, LeaveRoom and StartTransactionPause carry no parameters, so null is
    /// passed as the dictionary.
    /// </summary>
    public void SendFinishEvent()
    {
        Send(OperationCode.Finish, null);
    }

    public void SendCheckPointEvent()
    {
        Send(OperationCode.CheckPoint, null);
    }

    public void SendLogOut()
    {
        Send(OperationCode.LeaveRoom, null);
    }

    public void SendStartTransactionPause()
    {
        Send(OperationCode.StartTransactionPause, null);
    }

    /// <summary>
    /// The purchase type is narrowed to a byte, as the ability type is.
    /// </summary>
    public void BeginPurchase(NetworkBase.Serialization.PurchaseType type, string sku, int coins)
    {
        Send(OperationCode.BeginPurchase, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.purchaseType, (byte)type },
            { (byte)ParameterCode.sku, sku },
            { (byte)ParameterCode.coins, coins }
        });
    }

    public void EndPurchase(Dictionary<byte, object> purchaseData, byte[] keyHash)
    {
        Send(OperationCode.EndPurchase, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.data, purchaseData },
            { (byte)ParameterCode.purchaseKey, keyHash }
        });
    }

    /// <summary>
    /// The id is kept and attached again on every connection, so a sign-in before the connection is not lost.
    /// </summary>
    public void AttachFacebookIdToCurrentDevice(string facebookId)
    {
        this.facebookId = facebookId;
        Send(OperationCode.AttachFacebookId, new Dictionary<byte, object> { { (byte)ParameterCode.facebookId, facebookId } });
    }

    /// <summary>
    /// A lost connection is dropped, and the player goes back to the menu.
    /// </summary>
    public void OnErrorHandled(ErrorCode code)
    {
        // Returns once the peer is gone, so a second error after the first logs nothing,
        // disconnects nothing and loads no scene.
        if (peer == null)
        {
            return;
        }
        Debug.LogError("Network error: " + code);
        peer.Disconnect();
        peer = null;
        // Awake keeps this object across scenes, so the cleared peer stays cleared in the menu,
        // and Connect can set up a new one.
        SceneManager.LoadScene("MainMenu");
    }
}
