/*
 * Byte codes for operations sent to the server and events received from it, and the keys of their
 * data dictionaries.
 */
namespace NetworkBase
{
    /// <summary>
    /// Values count up from Login = 1, so AttachFacebookId is 15. Inserting or reordering members
    /// shifts every later value.
    /// </summary>
    public enum OperationCode : byte
    {
        Login = 1,
        Echo,
        FindRoom,
        JoinRoom,
        LeaveRoom,
        ViewData,
        AbilityStart,
        AbilityAction,
        AbilityStop,
        Finish,
        CheckPoint,
        StartTransactionPause,
        BeginPurchase,
        EndPurchase,
        AttachFacebookId
    }

    /// <summary>
    /// Counts up from UserData = 1 to BeginPurchase = 20; NetworkOperaionsHandler.HandleEvent
    /// switches on these values.
    /// </summary>
    public enum EventCode : byte
    {
        UserData = 1,
        NonConsumablePurchases,
        CommonLeaderboard,
        FriendsLeaderboard,
        Echo,
        FindRoomResponse,
        JoinedRoom,
        PlayerJoined,
        PlayerLeft,
        RoomReady,
        ViewData,
        AbilityStart,
        AbilityAction,
        AbilityStop,
        UserFinished,
        AllUsersFinished,
        CheckPoint,
        TransactionPauseStarted,
        InitPurchase,
        BeginPurchase
    }

    /// <summary>
    /// Keys of the operation and event dictionaries. Room fields sit under room, as FindRandomMap reads them.
    /// </summary>
    public enum ParameterCode : byte
    {
        /// <summary>
        /// Cast to byte, these are the keys of the event dictionaries; for example, userId is key 1
        /// and data is key 11.
        /// </summary>
        userId = 1,
        userName,
        avatarId,
        deviceId,
        maxPlayers,
        mapName,
        mapsPool,
        players,
        roomId,
        room,
        data,
        abilityType,
        listenerId,
        useWithId,
        parameters,
        finishOrder,
        purchaseType,
        sku,
        coins,
        facebookId,
        transactionId,
        purchaseKey
    }
}
