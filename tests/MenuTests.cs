/*
 * Covers the menu side of the game: settings from sheets, server search, energy, ads, in-app and
 * coin purchases, Facebook sign-in, map choice, skins, click sound and analytics. Each test sets
 * static state such as PlayerInfoKeeper or Settings first, starts or builds scenes, then calls
 * handlers directly and runs frames until a condition holds. The helpers start the menu and wait
 * for its data, capture console output, read private fields by reflection, and return analytics
 * lines with timing numbers removed. Race plays a whole two-player map and returns what it
 * reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DevToDev;
using Facebook.Unity;
using NetworkBase;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameEnergyManager;

public class MenuTests : GameTest
{
    static SettingsManager Settings => SettingsManager.Instance;

    /// <summary>
    /// Returns the first active loaded object of that type, or null when there is none.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // A private field, as the inspector shows it.
    static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    // The store's answer to a paid purchase: only a test makes one.
    static void Pay(string id) => IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(id, ProductType.Consumable)));

    /// <summary>
    /// Starts the scenes, runs the optional action before the wait so it can set flags the startup
    /// reads, then waits until energy is initialised and the common leaderboard holds at least one
    /// entry.
    /// </summary>
    static DataOperationsHandler Started(Action beforeFirstFrame = null)
    {
        Scenes.Start();
        beforeFirstFrame?.Invoke();
        var data = NetworkingBase.Instance.GetComponent<DataOperationsHandler>();
        RunUntil(() => isInited && data.commonLeaderboard.Count > 0);
        return data;
    }

    // What Debug.Log wrote while the action ran.
    static string Log(Action action)
    {
        // Console.Out is swapped for a StringWriter while the action runs and then put back, so
        // later output goes where it went before.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }

    // What analytics reported since the last call, durations left out.
    static string[] Reported()
    {
        // Drops the "DevToDev " or "DevToDev CustomEvent " prefix and the digits after any
        // "Start=" or "Duration=", so "DevToDev CustomEvent OnGameStarted
        // {WaitedForGameStart=123}" becomes "OnGameStarted {WaitedForGameStart=}" and runs can be
        // compared exactly.
        var lines = Analytics.hostLog.Select(line => Regex.Replace(line, @"^DevToDev (CustomEvent )?|(?<=(Start|Duration)=)\d+", "")).ToArray();
        // Clearing the log makes each call return only what came after the previous call, which
        // Race depends on.
        Analytics.hostLog.Clear();
        return lines;
    }

    /// <summary>
    /// Avatar 2 is what the bot event report shows as botAvatar.
    /// </summary>
    static void BotEvent(string map)
    {
        Settings.gameModeSettings.gameMod = GameMode.BotEvent;
        Settings.gameModeSettings.CurrentSpecialEventInfo = new SpecialEventInfo { mapName = map, opponentAvatarId = 2 };
    }

    [Fact]
    public void SheetsFillEverySetting()
    {
        Scenes.Start();
        Engine.Run(0.1f);

        var s = Settings;
        var a = s.abilitySettings;
        var room = s.roomSettings;
        // Each expected value lines up with the field at the same place in the second array, one
        // from every settings section.
        Assert.Equal(new object[] { 8f, true, 20f, new Vector2(1, 1), 15f, 3f, 1f, 1f, false, 1, 30, 100, 1, 500, 1, 70 },
            new object[] { s.characterSettings.speed, a.blinkOrb.autoTeleportOnPlayer, a.rocket.speed, a.bomb.direction, a.hook.hookSpeed,
                a.teleport.XOffset, a.teleport.YOffset, a.lightning.attackDelay, room.isAllwaysActive, s.energySettings.restoryEnergyPerAdShow,
                s.AISettings.sprintProbability, room.coinsRewards[0], room.scoreRewards[9], s.products.refills["refill.coins500"].coins,
                s.products.avatars["avatar.dragon"], s.products.boosts["energy.pack10"] });
        Assert.Equal(new[] { "Level1", "Level2" }, room.mapsPool);
        // The English welcome text holds a line break, and the two lookups are joined by a space.
        Assert.Equal("Hi, racer\nReady? Играть", s.language.languages["english"]["welcome"] + " " + s.language.languages["russian"]["play"]);
    }

    [Fact]
    public void FailedSheetIsRetriedUntilItIsThere()
    {
        // The temporary file does not exist yet, so the English sheet cannot be downloaded at
        // first.
        var english = Path.Combine(Directory.CreateTempSubdirectory().FullName, "english.csv");
        // Every sheet but English comes from the usual config address; English is read from the
        // local file with "?output=csv" added.
        MenuScene.Sheets(file => file == "english.csv" ? new Uri(english).AbsoluteUri + "?output=csv" : Scenes.ConfigUrl(file));
        Engine.Run(1);
        var languages = Settings.language.languages;
        // After a second only the Russian sheet has loaded.
        Assert.Equal(new[] { "russian" }, languages.Keys);

        // A third column is dropped, and the value keeps its last character.
        File.WriteAllText(english, "play,Play,button\r\n");
        // The sheet is fetched again until the file exists.
        RunUntil(() => languages.ContainsKey("english"));
        Assert.Equal("Play", languages["english"]["play"]);
    }

    /// <summary>
    /// Runs a server search over the given addresses and returns the ping table it built.
    /// </summary>
    static Dictionary<string, int> SearchServer(params string[] addresses)
    {
        var networking = MenuScene.ServerSearch(addresses);
        // The list cannot be downloaded at first: the search waits for it.
        var list = new Uri(Field<string>(Find<FindServer>(), "serversAdressesURL")).LocalPath;
        File.Move(list, list + ".late");
        Engine.Run(0.1f);
        // Putting the list back after a tenth of a second lets the waiting search go on.
        File.Move(list + ".late", list);
        RunUntil(() => networking.isConnected);
        return Field<Dictionary<string, int>>(Find<FindServer>(), "serversPings");
    }

    [Fact]
    public void ServerSearchKeepsTheFastestPing()
    {
        GameServer.Start("localhost");
        // The address with a leading space is kept trimmed, and the ".invalid" host, which never
        // resolves, gets no entry.
        var pings = SearchServer(" 127.0.0.1", "unreachable.invalid", "localhost");
        Assert.Equal(new[] { "127.0.0.1", "localhost" }, pings.Keys);
        // The stored address is the one with the smallest ping.
        Assert.Equal(pings.Values.Min(), pings[PlayerInfoKeeper.serverAdress]);
    }

    [Fact]
    public void StoredServerSkipsThePings()
    {
        PlayerInfoKeeper.serverAdress = Scenes.ServerAddress;
        // No ping to it answers: pinging would find no server.
        Assert.Empty(SearchServer("192.0.2.1"));
        // The stored address is left as it was.
        Assert.Equal(Scenes.ServerAddress, PlayerInfoKeeper.serverAdress);
    }

    [Fact]
    public void EnergyFollowsRestoreTimeRunsPacksAndAds()
    {
        MenuScene.Sheets(Scenes.ConfigUrl);
        RunUntil(() => isInited);
        // One run takes one unit from full energy, leaving 4.
        DecreaseEnergy();
        Assert.Equal(4, currentEnergy);

        // A full restore this far away makes the count read 0, and a battle cannot start.
        PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(2950);
        Assert.Equal(0, currentEnergy);
        Assert.False(TryStartBattle());
        // Packs add on top of what the restore time gives.
        AddEnergy(3);
        Assert.Equal(3, currentEnergy);
        // A shown ad adds one unit.
        AdsManager.Instance.ShowAd();
        Assert.Equal(4, currentEnergy);

        AddEnergy(3);
        AdsManager.Instance.ShowAd();
        DecreaseEnergy();
        // Energy can go past the full amount: 4 + 3 + 1 - 1 = 7.
        Assert.Equal(7, currentEnergy);
        Settings.energySettings.runCost = 4;
        DecreaseEnergy();
        // The run cost comes from settings: 7 - 4 = 3.
        Assert.Equal(3, currentEnergy);
    }

    [Fact]
    public void WatchedAdIsCountedAndAddsEnergy()
    {
        Started();
        // 330.5 seconds left shows as "05:30" and leaves one unit missing, so energy is 4.
        PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now.AddSeconds(330.5);
        MenuScene.Build();
        Engine.Frame();
        var window = Find<InsufficienceEnergyHandler>();
        Assert.Equal("05:30", window.transform.Find("Timer").GetComponent<Text>().text);
        Assert.Equal(4, currentEnergy);

        window.WatchAddToRefillEnergy();
        // Nothing is counted until the ad has finished and the window has closed.
        Assert.Equal(0, PlayerInfoKeeper.wachedAdsAmountInOnePeriod);
        RunUntil(() => !window.gameObject.activeSelf);
        Assert.Equal("5 1", currentEnergy + " " + PlayerInfoKeeper.wachedAdsAmountInOnePeriod);

        // Reopened: an ad is offered below the period's count or after the period.
        var button = window.transform.Find("WatchAd").gameObject;
        // Turning the window off and on again and running a second makes it recheck the ad offer
        // and the timer.
        Action reopen = () => { window.gameObject.SetActive(false); window.gameObject.SetActive(true); Engine.Run(1); };
        reopen();
        Assert.True(button.activeSelf);
        // With energy full the timer shows zero.
        Assert.Equal("00:00", window.transform.Find("Timer").GetComponent<Text>().text);
        PlayerInfoKeeper.wachedAdsAmountInOnePeriod = 3;
        reopen();
        // Three watched ads in the period hide the offer.
        Assert.False(button.activeSelf);
        PlayerInfoKeeper.adsBlockTimePeriodEnd = DateTime.Now;
        reopen();
        Assert.True(button.activeSelf);
        // Once the period end has passed the offer comes back and the count starts again from 0.
        Assert.Equal(0, PlayerInfoKeeper.wachedAdsAmountInOnePeriod);
    }

    [Fact]
    public void EnergyPackNeedsCoinsAndPurchasesAreReported()
    {
        var data = Started();
        MenuScene.Build();
        Engine.Frame();
        var window = Find<InsufficienceEnergyHandler>();
        var shop = Field<GameObject>(window, "energyShopWindow").transform;
        window.OpenEnergyShop();
        // One price per pack, in the order of the shop's children.
        Assert.Equal(new[] { "10", "25", "70" }, shop.Cast<Transform>().Select(pack => pack.Find("Price").GetComponent<Text>().text));

        // Button 2 is the pack of 3 for 25 coins, as the report below shows; with no coins only
        // the insufficient-money panel opens and energy stays 5.
        window.OnShopButtonPressed(2);
        Assert.True(Field<GameObject>(window, "InsufficientMoney").activeSelf);
        Assert.Equal(5, currentEnergy);

        Dictionary<byte, object> purchase = null;
        // Keeps the parameters the client sends to the server for a purchase.
        NetworkingBase.Instance.OnInitPurchse += sent => purchase = sent;
        Pay("refill.coins100");
        RunUntil(() => data.coins == 100);
        window.OnShopButtonPressed(2);
        RunUntil(() => "energy.pack3".Equals(purchase[(byte)ParameterCode.sku]));

        Assert.Equal((byte)NetworkBase.Serialization.PurchaseType.booster, purchase[(byte)ParameterCode.purchaseType]);
        // With 100 coins the pack is bought: 5 + 3 = 8, the shop closes and the character panel
        // shows.
        Assert.Equal(8, currentEnergy);
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(Field<GameObject>(window, "PrincessInScene").activeSelf);

        Find<ShopManager>().OnItemBought(50, "avatar.dragon", "Avatar");
        Find<ShopManager>().OnItemBought(100, "refill.coins100", "Coins");
        var reported = Reported();
        Assert.Equal("InAppPurchase {purchaseId=energy.pack3, purchaseType=Booster, purchaseAmount=3, purchasePrice=25, purchaseCurrency=Coins}", reported[0]);
        Assert.EndsWith("Avatar, purchaseAmount=1, purchasePrice=50, purchaseCurrency=Coins}", reported[1]);
        // Items paid with coins report Coins as currency, while bought coins report Currency.
        Assert.EndsWith("Coins, purchaseAmount=1, purchasePrice=100, purchaseCurrency=Currency}", reported[2]);
    }

    [Theory]
    [InlineData(ShowResult.Finished)]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void RewardedAdReportsItsResult(ShowResult result)
    {
        // Info logs on turn the advertisement debug level to Info, Warning and Error once a frame
        // has run.
        var ads = Scenes.Add<AdsManager>("AdsManager", manager => manager.showInfoLogs = true);
        ads.gameObject.AddComponent<RewardedVideoScript>();
        ShowResult? reported = null;
        ads.OnAdFinished = () => reported = ShowResult.Finished;
        ads.OnAdSkipped = () => reported = ShowResult.Skipped;
        ads.OnAdFailed = () => reported = ShowResult.Failed;
        Engine.Frame();
        Assert.Equal(Advertisement.DebugLevel.Info | Advertisement.DebugLevel.Warning | Advertisement.DebugLevel.Error, Advertisement.debugLevel);

        // The host result decides which of the three callbacks the ad calls.
        Advertisement.hostResult = result;
        ads.ShowAd();
        Assert.Equal(result, reported);
    }

    [Fact]
    public void StoreAndServerDataTakeOnlyPaidPurchases()
    {
        PlayerInfoKeeper.avatarId = 1;
        UnityPurchasing.hostPrices["refill.coins100"] = "$0.99";
        // Restoring purchases before the store is initialised only logs that it is not
        // initialised.
        var data = Started(() => Assert.Contains("RestorePurchases FAIL. Not initialized.", Log(IAPManager.Instance.RestorePurchases)));
        var iap = IAPManager.Instance;
        // A refill gets the store's localized price, or an empty string when the store gave it
        // none.
        Assert.Equal(new[] { "$0.99", "" }, Settings.products.refills.Values.Select(refill => refill.localizedPrice));
        Assert.Contains("Not supported on this platform. Current = LinuxPlayer", Log(iap.RestorePurchases));
        // On iPhone the restore is tried instead of refused.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: False", Log(iap.RestorePurchases));

        var item = data.commonLeaderboard.Single();
        // The player's leaderboard entry takes its model id from the avatar id set earlier.
        Assert.Equal("Player 1", item.userName + " " + item.modelID);

        // Refill: a transaction pause, then the store, which answers unpaid.
        Assert.Contains("Product: 'refill.coins100', PurchaseFailureReason: PaymentDeclined", Log(() =>
        {
            data.Refill("refill.coins100");
            Engine.Run(0.1f);
        }));
        // A declined payment adds no coins.
        Assert.Equal(0, data.coins);
        Pay("unknown.product");
        Pay("refill.coins100");
        Pay("refill.coins500");
        RunUntil(() => data.coins == 600);
        // The unknown product is ignored and the two refills add up to 600, locally and on the
        // server under the device id.
        Assert.Equal(600, server.GetCoins(SystemInfo.deviceUniqueIdentifier));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FacebookSignsInAndAttachesTheId(bool forceLogin)
    {
        FB.hostProfile = new FB.HostUser("1001", "Ann", "Racer");
        FB.hostFriends.Add(new FB.HostUser("1002", "Bob", "Fast"));
        // The force-login flag must be set before startup reads it.
        var data = Started(() => FacebookHandler.Instance.isForceLoginAfterInit = forceLogin);
        var facebook = FacebookHandler.Instance;
        // Only a forced login signs in and gets ready during startup.
        Assert.Equal(forceLogin, facebook.isLogined && facebook.isReady);

        FB.hostError = "Network error";
        facebook.FBLogin();
        Assert.Equal(forceLogin, facebook.isLogined);
        // A failed login leaves the login state as it was but clears ready.
        Assert.False(facebook.isReady);

        FB.hostError = null;
        facebook.FBLogin();
        RunUntil(() => data.friendsLeaderboard.Count > 0);
        Assert.True(facebook.isReady);
        // Profile first, then friends, then the single friends-leaderboard entry.
        Assert.Equal("1001 Ann Racer, 1002 Bob Fast, Player", string.Join(", ", new[] { facebook.userProfile }.Concat(facebook.friends).Select(f => f.id + " " + f.firstName + " " + f.lastName)) + ", " + data.friendsLeaderboard.Single().userName);
    }

    [Theory]
    [InlineData(true, false, "Level2")]
    [InlineData(false, false, null)]
    [InlineData(true, true, "Arena")]
    public void PlayLoadsARoomsMapOrOneOfThePool(bool roomOnServer, bool botEvent, string map)
    {
        Started();
        var room = Settings.roomSettings;
        int roomId = 0;
        // Bob creates a room on the server for Level2 with 3 players, and the settings are put
        // back so any Level2 or 3 afterwards comes from the found room.
        if (roomOnServer)
        {
            room.mapName = "Level2";
            room.maxPlayers = 3;
            roomId = (int)Other("Bob").events.Last().Value[(byte)ParameterCode.roomId];
            room.maxPlayers = 4;
            room.mapName = null;
        }
        if (botEvent)
        {
            BotEvent("Arena");
        }
        MenuScene.Build();
        Find<FindRandomMap>().OnButtonPressed();
        Find<FindRandomMap>().OnButtonPressed();
        // Pressing Play twice still leaves one room response handler.
        Assert.Single(NetworkingBase.Instance.OnFindRoomResponse.GetInvocationList());
        RunUntil(() => SceneManager.GetActiveScene().name != "");

        // The server's room is used only outside the bot event; otherwise the map comes from the
        // pool or the event and the player count stays 4.
        bool found = roomOnServer && !botEvent;
        Assert.Equal(room.mapName, SceneManager.GetActiveScene().name);
        Assert.Contains(room.mapName, map == null ? room.mapsPool : new List<string> { map });
        Assert.Equal(found ? 3 : 4, room.maxPlayers);
        Assert.Equal(found ? roomId : 0, room.roomId);
    }

    [Fact]
    public void SkinSwitcherKeepsTheAvatar()
    {
        PlayerInfoKeeper.avatarId = 1;
        MenuScene.Build();
        Engine.Frame();
        var switcher = Find<UISkinSwitcher>();
        Assert.Equal("Current Skin: Dragon", switcher.text.text);
        switcher.SetTVSkin();
        // The TV skin is avatar 0 and the dragon is avatar 1.
        Assert.Equal("Current Skin: TV 0", switcher.text.text + " " + PlayerInfoKeeper.avatarId);
        switcher.SetDragonSkin();
        Assert.Equal("Current Skin: Dragon 1", switcher.text.text + " " + PlayerInfoKeeper.avatarId);
    }

    [Fact]
    public void ClickPlaysItsSoundWhenSoundIsOn()
    {
        MenuScene.Build();
        Engine.Frame();
        var button = Find<ClickSound>();
        var sound = button.GetComponent<SoundController>();
        button.OnClick();
        Assert.True(sound.isPlaying);
        // The sound stops once its duration has passed.
        Engine.Run(sound.duration + 0.1f);
        Assert.False(sound.isPlaying);

        PlayerInfoKeeper.sound = false;
        button.OnClick();
        // With sound off a click plays nothing.
        Assert.False(sound.isPlaying);
    }

    // One run: a race of two that the local player wins; returns what analytics reported.
    static string[] Race(bool? botEventWon, Action<Character> during = null)
    {
        // Engine and game servers are reset before each run, so the runs in one test follow each
        // other.
        Engine.Reset();
        GameServer.StopAll();
        GameServer.Start(Scenes.ServerAddress);
        Started();
        var room = Settings.roomSettings;
        room.maxPlayers = 2;
        room.isStartGameTimeoutEnabled = false;
        room.mapName = "Level1";
        if (botEventWon != null)
        {
            BotEvent("Level1");
        }
        SceneManager.LoadScene(room.mapName);
        Scenes.Map();
        var game = MenuScene.MapAnalytics();
        RunUntil(() => NetworkingBase.Instance.me != null);
        var bob = Other("Bob");
        RunUntil(() => game.gameState == GameManager.GameState.ActiveGame);

        during?.Invoke(NetworkingBase.Instance.me.GetComponent<Character>());
        // A null argument counts as a lost event.
        game.specialEventHandler.isPlayerWon = botEventWon == true;
        // Hitting every checkpoint finishes the local player before Bob.
        game.checkpointHandler.checkPoints.ForEach(game.checkpointHandler.HandleCheckPointHit);
        bob.Send(OperationCode.Finish, null);
        // Waits until the session end is logged, then quits.
        RunUntil(() => Analytics.hostLog.Contains("DevToDev EndSession"));
        Engine.Quit();
        return Reported();
    }

    [Fact]
    public void GameAnalyticsReportRunsAndBotEventCounts()
    {
        // Session id 1 and event count 4 show up in the reports as SessionId=2 and streak=4.
        PlayerInfoKeeper.currentSessionId = 1;
        PlayerInfoKeeper.currentSpecialEventCount = 4;
        string totals = null;
        var first = Race(null, me =>
        {
            // Shield and life totals are read at the start of the race, since every line below
            // repeats them.
            totals = "TotalShields=" + me.currentMana + ", TotalLifes=" + me.config.lifeCount;
            me.abilityHandler.onMissileRecieved(AbilityType.Bomb);
            GameManager.Instance.obstacleHandler.onCharacterHit(ObstacleTypeEnum.Saw);
            me.abilityHandler.GetComponent<AbilityView>().onMyAbilityCollided(AbilityType.Rocket, AbilityView.AbilityCollisionType.Shield);
        });
        string common = "SessionId=2, CurrentMap=Level1, " + totals + "}";
        Assert.Equal(new[]
        {
            "FirstLaunch {SessionTime=0, TotalGamesPlayed=2}",
            "StartSession",
            "OnGameStarted {CharacterId=0, SessionId=2, WaitedForGameStart=, CurrentMap=Level1, " + totals + "}",
            "OnCharacterDead {CheckPoint=0, DeathReason=Ability Bomb, " + common,
            "OnCharacterDead {CheckPoint=0, DeathReason=Obstacle Saw, " + common,
            "AbilityCollision {CheckPoint=0, AbilityType=Rocket, CollisionResult=Shield, " + common,
            "UserFinished {IsVictory=true, " + totals + ", GameDuration=, CurrentMap=Level1}",
            "EndSession"
        }, first);

        // The first run's session time is reported by the next run as PrevSession.
        int sessionTime = PlayerInfoKeeper.prevSessionTime;
        var won = Race(true);
        var lost = Race(false);
        Assert.True(sessionTime > 0);
        Assert.Equal("PrevSession {SessionTime=" + sessionTime + "}", won[0]);
        Assert.EndsWith(", botGame=true, botAvatar=2, streak=4}", won[2]);
        Assert.StartsWith("SpecialEvent [4] {PlayerVictory=True, Victories=1, Fails=0,", won[3]);
        // The counts carry over between runs: the won run gives 1 victory and 0 fails, the lost
        // one 1 and 1.
        Assert.StartsWith("SpecialEvent [4] {PlayerVictory=False, Victories=1, Fails=1,", lost[3]);
        Assert.EndsWith("streak=4, isPlayerWon=False}", lost[4]);
    }
}
