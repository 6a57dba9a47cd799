/*
 * Keeps client-side copies of the user's scores and coins, both leaderboards and the purchased
 * non-consumable SKUs. These are filled from NetworkingBase events that Start subscribes to, and
 * each update re-raises this class's own Action. A refill runs in two steps: Refill stores the SKU
 * and asks the server for a transaction pause, and when the pause-started event arrives the stored
 * SKU is bought through IAPManager. For purchase completion, the data from the init event is kept
 * and later sent to EndPurchase together with a key hash built from the begin event's bytes.
 * Payload dictionaries are keyed by byte values of the Serialization enums.
 */
using Photon.LiteLobby;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataOperationsHandler : MonoBehaviour
{
    public int userScores;
    public float coins;

    public List<LeaderboardItem> commonLeaderboard = new List<LeaderboardItem>();
    public List<LeaderboardItem> friendsLeaderboard = new List<LeaderboardItem>();

    /// <summary>
    /// Replaced with a new list on each refresh rather than changed in place, so a listener holding
    /// an older list does not see later updates.
    /// </summary>
    public List<string> purchasedNonConsumableSKUList = new List<string>();


    public Action<List<LeaderboardItem>> OnCommonLeaderboardUpdated;
    public Action<List<LeaderboardItem>> OnFriendsLeaderboardUpdated;
    public Action<List<string>> OnPurchasedNonConsumableSKUsUpdated;
    public Action OnUserDataUpdated;

    /// <summary>
    /// Set by OnInitPurchse and read by OnBeginPurchse, so the init event must arrive first.
    /// </summary>
    private Dictionary<byte, object> purchaseData;
    /// <summary>
    /// Set by Refill and read when the pause starts; a second Refill before that event replaces the
    /// SKU.
    /// </summary>
    private string currentProductSKU;

    public void Start()
    {
        // Needs the NetworkingBase singleton to exist by the time Start runs.
        Singleton<NetworkingBase>.Instance.OnRefreshUserData += OnRefreshUserData;
        Singleton<NetworkingBase>.Instance.OnRefreshNonConsumablePurchases += OnRefreshNonConsumablePurchases;
        Singleton<NetworkingBase>.Instance.OnInitPurchse += OnInitPurchse;
        Singleton<NetworkingBase>.Instance.OnBeginPurchse += OnBeginPurchse;
        Singleton<NetworkingBase>.Instance.OnCommonLeaderboard += OnCommonLeaderboard;
        Singleton<NetworkingBase>.Instance.OnFriendsLeaderboard += OnFriendsLeaderboard;
        Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted += OnTransactionPauseStarted;
    }

    public void Refill(string SKU)
    {
        Singleton<NetworkingBase>.Instance.SendStartTransactionPause();
        currentProductSKU = SKU;
    }

    void OnTransactionPauseStarted()
    {
        Singleton<IAPManager>.Instance.BuyProduct(currentProductSKU);
    }

    void OnRefreshUserData(Dictionary<byte, object> inputData)
    {
        // Convert is used so that any numeric type in the payload is accepted; coins is read as a
        // double and then narrowed to float.
        userScores = System.Convert.ToInt32(inputData[(byte)NetworkBase.Serialization.PlayerProperty.totalScores]);
        coins = (float)System.Convert.ToDouble(inputData[(byte)NetworkBase.Serialization.PlayerProperty.coins]);

        if (OnUserDataUpdated != null)
        {
            OnUserDataUpdated();
        }
    }

    void OnRefreshNonConsumablePurchases(Dictionary<byte, object> inputData)
    {
        // The raw list of objects is turned into strings with ToString.
        List<object> purchasedSKUsRaw = inputData[(byte)NetworkBase.Serialization.LobbyGeneralProperty.purchasedNonConsumableProducts] as List<object>;
        List<string> nonConsuablePurchasedSKUsList = purchasedSKUsRaw.ConvertAll(x => x.ToString());

        purchasedNonConsumableSKUList = nonConsuablePurchasedSKUsList;

        if (OnPurchasedNonConsumableSKUsUpdated != null)
        {
            OnPurchasedNonConsumableSKUsUpdated(nonConsuablePurchasedSKUsList);
        }
    }

    void OnInitPurchse(Dictionary<byte, object> purchaseData)
    {
        this.purchaseData = purchaseData;
    }

    void OnBeginPurchse(Dictionary<byte, object> inputData)
    {
        List<object> purchaseDataBase64Raw = inputData[(byte)NetworkBase.Serialization.TransactionProperty.purshaseBase64Data] as List<object>;

        // Each element is converted with Convert.ToByte, which throws for values outside 0 to 255.
        byte[] purchaseDataBase64 = purchaseDataBase64Raw.ConvertAll(Convert.ToByte).ToArray();

        NetworkBase.KeyController kc = new NetworkBase.KeyController();
        byte[] keyHash = kc.GeneratePurchaseKey(purchaseDataBase64);

        Singleton<NetworkingBase>.Instance.EndPurchase(this.purchaseData, keyHash);
    }

    void OnCommonLeaderboard(Dictionary<byte, object> inputData)
    {
        // The leaderboard arrives as three parallel lists whose entries are matched by index.
        Dictionary<byte, object> commonLeaderboardData = inputData[(byte)NetworkBase.Serialization.LeaderboardGeneralProperty.commonLeaderboard] as Dictionary<byte, object>;

        List<object> userNamesRaw = commonLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.userNames] as List<object>;
        List<object> modelIDsRaw = commonLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.modelIDs] as List<object>;
        List<object> scoresesRaw = commonLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.scores] as List<object>;

        List<string> userNamesList = userNamesRaw.ConvertAll(x => x.ToString());
        List<int> modelIDsList = modelIDsRaw.ConvertAll(Convert.ToInt32);
        List<int> scoresesList = scoresesRaw.ConvertAll(Convert.ToInt32);

        // A new list is built, so a list handed to earlier listeners is left unchanged.
        this.commonLeaderboard = new List<LeaderboardItem>();
        // The loop length comes from the user names list, so the model and score lists must be at
        // least that long.
        for (int i = 0; i < userNamesList.Count; i++)
        {
            commonLeaderboard.Add(new LeaderboardItem
            {
                userName = userNamesList[i],
                modelID = modelIDsList[i],
                scores = scoresesList[i]
            });
        }

        if (OnCommonLeaderboardUpdated != null)
        {
            OnCommonLeaderboardUpdated(commonLeaderboard);
        }
    }

    void OnFriendsLeaderboard(Dictionary<byte, object> inputData)
    {
        // Same layout as the common leaderboard, read from the friends key.
        Dictionary<byte, object> friendsLeaderboardData = inputData[(byte)NetworkBase.Serialization.LeaderboardGeneralProperty.friendsLeaderboard] as Dictionary<byte, object>;

        List<object> userNamesRaw = friendsLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.userNames] as List<object>;
        List<object> modelIDsRaw = friendsLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.modelIDs] as List<object>;
        List<object> scoresesRaw = friendsLeaderboardData[(byte)NetworkBase.Serialization.LeaderboardProperty.scores] as List<object>;

        List<string> userNamesList = userNamesRaw.ConvertAll(x => x.ToString());
        List<int> modelIDsList = modelIDsRaw.ConvertAll(Convert.ToInt32);
        List<int> scoresesList = scoresesRaw.ConvertAll(Convert.ToInt32);

        this.friendsLeaderboard = new List<LeaderboardItem>();
        for (int i = 0; i < userNamesList.Count; i++)
        {
            friendsLeaderboard.Add(new LeaderboardItem
            {
                userName = userNamesList[i],
                modelID = modelIDsList[i],
                scores = scoresesList[i]
            });
        }

        if (OnFriendsLeaderboardUpdated != null)
        {
            OnFriendsLeaderboardUpdated(friendsLeaderboard);
        }
    }
}
