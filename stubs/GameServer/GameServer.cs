// Stand-in for the game server: a small in-process server, not the real one. Clients send it
// operations and get its events as (byte code, Dictionary<byte,object>). It keeps users (coins,
// scores, purchases, Facebook ids), rooms and their players, and relays in-room events to the
// other players. The host's part starts it with GameServer.Start and may connect more peers
// to play another game client.
using System.Collections.Generic;
using System.Linq;
using NetworkBase;

public class GameServer
{
    internal class User
    {
        public string deviceId;
        public string name;
        public int scores;
        public int coins;
        public int avatarId;
        public string facebookId;
        public List<object> nonConsumables = new List<object>();
    }

    internal class Room
    {
        public int id;
        public string mapName;
        public int maxPlayers;
        public List<Peer> players = new List<Peer>();
        public List<int> finished = new List<int>();
        public bool isOver;
    }

    internal class Transaction
    {
        public Dictionary<byte, object> data;
        public byte[] purchaseData;
        public User user;
    }

    public class Peer
    {
        public int id;
        public System.Action<byte, Dictionary<byte, object>> onEvent;
        public readonly Queue<KeyValuePair<byte, Dictionary<byte, object>>> events = new Queue<KeyValuePair<byte, Dictionary<byte, object>>>();
        internal GameServer server;
        internal User user;
        internal Room room;
        internal string name;
        internal int avatarId;

        public void Send(OperationCode code, Dictionary<byte, object> parameters)
        {
            if (server != null)
            {
                server.Handle(this, code, parameters ?? new Dictionary<byte, object>());
            }
        }

        // Hands the queued events to onEvent, as a client's service call does.
        public void Service()
        {
            while (events.Count > 0)
            {
                var item = events.Dequeue();
                if (onEvent != null)
                {
                    onEvent(item.Key, item.Value);
                }
            }
        }

        public void Disconnect()
        {
            if (server != null)
            {
                server.Leave(this);
                server = null;
            }
        }

        internal void Push(EventCode code, Dictionary<byte, object> parameters)
        {
            events.Enqueue(new KeyValuePair<byte, Dictionary<byte, object>>((byte)code, parameters));
        }
    }

    static readonly Dictionary<string, GameServer> servers = new Dictionary<string, GameServer>();

    public bool echo = true; // host-only: false stops the echo, as a lost connection would

    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    readonly List<Room> rooms = new List<Room>();
    readonly Dictionary<int, Transaction> transactions = new Dictionary<int, Transaction>();
    int lastId;

    // host-only
    public static GameServer Start(string address)
    {
        var server = new GameServer();
        servers[address] = server;
        return server;
    }

    // host-only
    public static void StopAll()
    {
        servers.Clear();
    }

    public static Peer Connect(string address)
    {
        GameServer server;
        if (address == null || !servers.TryGetValue(address, out server))
        {
            return null;
        }
        return new Peer { server = server, id = ++server.lastId };
    }

    public int GetCoins(string deviceId) // host-only
    {
        return users[deviceId].coins;
    }

    void Handle(Peer peer, OperationCode code, Dictionary<byte, object> p)
    {
        switch (code)
        {
            case OperationCode.Login:
                Login(peer, (string)p[(byte)ParameterCode.deviceId], (string)p[(byte)ParameterCode.userName], (int)p[(byte)ParameterCode.avatarId]);
                break;
            case OperationCode.Echo:
                if (echo)
                {
                    peer.Push(EventCode.Echo, new Dictionary<byte, object>());
                }
                break;
            case OperationCode.FindRoom:
                FindRoom(peer, (List<string>)p[(byte)ParameterCode.mapsPool]);
                break;
            case OperationCode.JoinRoom:
                JoinRoom(peer, (int)p[(byte)ParameterCode.roomId], (string)p[(byte)ParameterCode.mapName], (int)p[(byte)ParameterCode.maxPlayers]);
                break;
            case OperationCode.LeaveRoom:
                Leave(peer);
                break;
            case OperationCode.ViewData:
                Relay(peer, EventCode.ViewData, p);
                break;
            case OperationCode.AbilityStart:
                Relay(peer, EventCode.AbilityStart, p);
                break;
            case OperationCode.AbilityAction:
                Relay(peer, EventCode.AbilityAction, p);
                break;
            case OperationCode.AbilityStop:
                Relay(peer, EventCode.AbilityStop, p);
                break;
            case OperationCode.CheckPoint:
                Relay(peer, EventCode.CheckPoint, p);
                break;
            case OperationCode.Finish:
                Finish(peer);
                break;
            case OperationCode.StartTransactionPause:
                peer.Push(EventCode.TransactionPauseStarted, new Dictionary<byte, object>());
                break;
            case OperationCode.BeginPurchase:
                BeginPurchase(peer, p);
                break;
            case OperationCode.EndPurchase:
                EndPurchase(peer, (Dictionary<byte, object>)p[(byte)ParameterCode.data], (byte[])p[(byte)ParameterCode.purchaseKey]);
                break;
            case OperationCode.AttachFacebookId:
                peer.user.facebookId = (string)p[(byte)ParameterCode.facebookId];
                SendLeaderboards(peer);
                break;
        }
    }

    void Login(Peer peer, string deviceId, string name, int avatarId)
    {
        User user;
        if (!users.TryGetValue(deviceId, out user))
        {
            user = new User { deviceId = deviceId };
            users.Add(deviceId, user);
        }
        user.name = name;
        user.avatarId = avatarId;
        peer.user = user;
        peer.name = name;
        peer.avatarId = avatarId;

        SendUserData(peer);
        peer.Push(EventCode.NonConsumablePurchases, new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.LobbyGeneralProperty.purchasedNonConsumableProducts, new List<object>(user.nonConsumables) }
        });
        SendLeaderboards(peer);
    }

    void SendUserData(Peer peer)
    {
        peer.Push(EventCode.UserData, new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.PlayerProperty.totalScores, peer.user.scores },
            { (byte)NetworkBase.Serialization.PlayerProperty.coins, peer.user.coins }
        });
    }

    // The common board holds every user; the friends board those who signed in with Facebook.
    void SendLeaderboards(Peer peer)
    {
        var all = users.Values.OrderByDescending(u => u.scores).ToList();
        peer.Push(EventCode.CommonLeaderboard, new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.LeaderboardGeneralProperty.commonLeaderboard, Leaderboard(all) }
        });
        peer.Push(EventCode.FriendsLeaderboard, new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.LeaderboardGeneralProperty.friendsLeaderboard, Leaderboard(all.Where(u => u.facebookId != null).ToList()) }
        });
    }

    Dictionary<byte, object> Leaderboard(List<User> list)
    {
        return new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.LeaderboardProperty.userNames, list.Select(u => (object)u.name).ToList() },
            { (byte)NetworkBase.Serialization.LeaderboardProperty.modelIDs, list.Select(u => (object)u.avatarId).ToList() },
            { (byte)NetworkBase.Serialization.LeaderboardProperty.scores, list.Select(u => (object)u.scores).ToList() }
        };
    }

    void FindRoom(Peer peer, List<string> mapsPool)
    {
        var fields = new Dictionary<byte, object>();
        var room = rooms.FirstOrDefault(r => mapsPool.Contains(r.mapName) && r.players.Count < r.maxPlayers && !r.isOver && r.finished.Count == 0);
        if (room != null)
        {
            fields.Add((byte)ParameterCode.maxPlayers, room.maxPlayers);
            fields.Add((byte)ParameterCode.mapName, room.mapName);
            fields.Add((byte)ParameterCode.roomId, room.id);
        }
        peer.Push(EventCode.FindRoomResponse, new Dictionary<byte, object> { { (byte)ParameterCode.room, fields } });
    }

    // A room id that is not open creates a new room for the map.
    void JoinRoom(Peer peer, int roomId, string mapName, int maxPlayers)
    {
        Leave(peer);
        var room = rooms.FirstOrDefault(r => r.id == roomId && r.players.Count < r.maxPlayers);
        if (room == null)
        {
            room = new Room { id = ++lastId, mapName = mapName, maxPlayers = maxPlayers };
            rooms.Add(room);
        }
        room.players.Add(peer);
        peer.room = room;

        peer.Push(EventCode.JoinedRoom, new Dictionary<byte, object>
        {
            { (byte)ParameterCode.userId, peer.id },
            { (byte)ParameterCode.roomId, room.id },
            { (byte)ParameterCode.players, room.players.Select(player => (object)PlayerData(player)).ToList() }
        });
        foreach (var other in room.players.Where(other => other != peer))
        {
            other.Push(EventCode.PlayerJoined, PlayerData(peer));
        }
        if (room.players.Count == room.maxPlayers)
        {
            foreach (var player in room.players)
            {
                player.Push(EventCode.RoomReady, new Dictionary<byte, object>());
            }
        }
    }

    Dictionary<byte, object> PlayerData(Peer peer)
    {
        return new Dictionary<byte, object>
        {
            { (byte)ParameterCode.userId, peer.id },
            { (byte)ParameterCode.userName, peer.name },
            { (byte)ParameterCode.avatarId, peer.avatarId }
        };
    }

    void Leave(Peer peer)
    {
        var room = peer.room;
        if (room == null)
        {
            return;
        }
        room.players.Remove(peer);
        peer.room = null;
        foreach (var other in room.players)
        {
            other.Push(EventCode.PlayerLeft, new Dictionary<byte, object> { { (byte)ParameterCode.userId, peer.id } });
        }
        if (room.players.Count == 0)
        {
            rooms.Remove(room);
        }
        else
        {
            CheckAllFinished(room);
        }
    }

    void Relay(Peer peer, EventCode code, Dictionary<byte, object> p)
    {
        if (peer.room == null)
        {
            return;
        }
        foreach (var other in peer.room.players.Where(other => other != peer))
        {
            var parameters = new Dictionary<byte, object>(p);
            parameters[(byte)ParameterCode.userId] = peer.id;
            other.Push(code, parameters);
        }
    }

    void Finish(Peer peer)
    {
        var room = peer.room;
        if (room == null || room.finished.Contains(peer.id))
        {
            return;
        }
        room.finished.Add(peer.id);
        Relay(peer, EventCode.UserFinished, new Dictionary<byte, object>());
        CheckAllFinished(room);
    }

    void CheckAllFinished(Room room)
    {
        if (room.isOver || room.finished.Count == 0 || room.players.Any(player => !room.finished.Contains(player.id)))
        {
            return;
        }
        var order = room.finished.Where(id => room.players.Any(player => player.id == id)).Select(id => (object)id).ToList();
        foreach (var player in room.players)
        {
            player.Push(EventCode.AllUsersFinished, new Dictionary<byte, object> { { (byte)ParameterCode.finishOrder, order } });
        }
        room.isOver = true;
    }

    void BeginPurchase(Peer peer, Dictionary<byte, object> p)
    {
        int transactionId = ++lastId;
        var data = new Dictionary<byte, object>(p);
        data[(byte)ParameterCode.transactionId] = transactionId;
        var purchaseData = System.Text.Encoding.UTF8.GetBytes(transactionId + ":" + p[(byte)ParameterCode.sku] + ":" + p[(byte)ParameterCode.coins]);
        transactions[transactionId] = new Transaction { data = data, purchaseData = purchaseData, user = peer.user };

        peer.Push(EventCode.InitPurchase, data);
        peer.Push(EventCode.BeginPurchase, new Dictionary<byte, object>
        {
            { (byte)NetworkBase.Serialization.TransactionProperty.purshaseBase64Data, purchaseData.Select(b => (object)b).ToList() }
        });
    }

    // Applies a purchase whose key matches the data the server handed out for it.
    void EndPurchase(Peer peer, Dictionary<byte, object> data, byte[] key)
    {
        Transaction transaction;
        if (data == null || !transactions.TryGetValue((int)data[(byte)ParameterCode.transactionId], out transaction))
        {
            return;
        }
        if (!key.SequenceEqual(new KeyController().GeneratePurchaseKey(transaction.purchaseData)))
        {
            return;
        }
        transactions.Remove((int)data[(byte)ParameterCode.transactionId]);
        transaction.user.coins += (int)transaction.data[(byte)ParameterCode.coins];
        SendUserData(peer);
    }
}
