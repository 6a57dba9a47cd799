using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part for the main menu: the objects the menu scene holds, and the analytics and race
/// parts of a map that the analytics listen to.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The main menu: play button, skin switcher, a button with its click sound, the energy window with
    /// the energy shop, the booster and shop managers and the purchase and tutorial analytics.
    /// </summary>
    public static void Build()
    {
        Scenes.Add<FindRandomMap>("PlayButton");
        Scenes.Add<UISkinSwitcher>("SkinSwitcher", switcher => switcher.text = Scenes.Child<Text>(switcher, "Text"));
        Scenes.Add<ClickSound>("Button", button => button.gameObject.AddComponent<SoundController>());
        Scenes.Add<BoosterManager>("BoosterManager");
        Scenes.Add<ShopManager>("ShopManager");
        Scenes.Add<InAppAnalytics>("InAppAnalytics");
        Scenes.Add<TutorialAnalyticsBehavior>("TutorialAnalytics");

        var princess = new GameObject("Princess");
        princess.SetActive(false);
        var shop = new GameObject("EnergyShop");
        var buttons = new List<GameObject>();
        foreach (var pack in new[] { "Pack1", "Pack3", "Pack10" })
        {
            var button = Scenes.Child<Transform>(shop.transform, pack);
            Scenes.Child<Text>(button, "Price");
            buttons.Add(button.gameObject);
        }
        var noMoney = new GameObject("InsufficientMoney");
        noMoney.SetActive(false);

        Scenes.Add<InsufficienceEnergyHandler>("InsufficientEnergy", window =>
        {
            Scenes.Set(window, "PrincessInScene", princess);
            Scenes.Set(window, "energyShopWindow", shop);
            Scenes.Set(window, "watchAdButton", Scenes.Child<Transform>(window, "WatchAd").gameObject);
            Scenes.Set(window, "energyShopButtons", buttons);
            Scenes.Set(window, "InsufficientMoney", noMoney);
            Scenes.Set(window, "timeLeftForRestore", Scenes.Child<Text>(window, "Timer"));
        });
    }

    /// <summary>
    /// The start scene's settings and sheet loader (with the ads its energy sheet joins), each sheet
    /// read from url(file name).
    /// </summary>
    public static WebConfigLoader Sheets(Func<string, string> url)
    {
        var settings = Scenes.Add<SettingsManager>("SettingsManager");
        settings.energySettings = Scenes.Child<GameEnergySettings>(settings, "EnergySettings");
        Scenes.Add<AdsManager>("AdsManager").gameObject.AddComponent<RewardedVideoScript>();

        return Scenes.Loader(url);
    }

    /// <summary>
    /// The start scene's server search, its address list holding these addresses, and the networking it
    /// connects.
    /// </summary>
    public static NetworkingBase ServerSearch(params string[] addresses)
    {
        var list = Path.Combine(Directory.CreateTempSubdirectory().FullName, "servers.txt");
        File.WriteAllText(list, string.Join("\r\n", addresses));
        Scenes.Add<ProjectInitializer>("ProjectInitializer", init => Scenes.Set(init.gameObject.AddComponent<FindServer>(), "serversAdressesURL", new Uri(list).AbsoluteUri));
        return Scenes.Add<NetworkingBase>("NetworkingBase");
    }

    /// <summary>
    /// Called after Scenes.Map() and before its first frame: the race part of the map and its analytics.
    /// </summary>
    public static GameManager MapAnalytics()
    {
        RaceScene.Build();
        Scenes.Add<GameAnalyticsBehaviuor>("GameAnalytics");
        return Singleton<GameManager>.Instance;
    }
}
