/*
 * Byte keys for player, lobby, transaction and leaderboard properties, plus the purchase kinds.
 */
namespace NetworkBase.Serialization
{
    /// <summary>
    /// The property enums start at 30, 40, 50, 60 and 70, so no two of them share a value.
    /// </summary>
    public enum PlayerProperty : byte
    {
        totalScores = 30,
        coins
    }

    public enum LobbyGeneralProperty : byte
    {
        purchasedNonConsumableProducts = 40
    }

    public enum TransactionProperty : byte
    {
        purshaseBase64Data = 50
    }

    public enum LeaderboardGeneralProperty : byte
    {
        commonLeaderboard = 60,
        friendsLeaderboard
    }

    public enum LeaderboardProperty : byte
    {
        userNames = 70,
        modelIDs,
        scores
    }

    public enum PurchaseType : byte
    {
        Consumable,
        booster
    }
}
