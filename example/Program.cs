using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The start: runs the start scene against the config sheets in config/ and the game-server
/// stand-in on this machine, then prints what was loaded and the user's data.
/// </summary>
public static class Program
{
    public static int Main()
    {
        GameServer.Start(Scenes.ServerAddress);
        FB.hostProfile = new FB.HostUser("1001", "Ann", "Racer");
        Scenes.Start();

        var data = Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>();
        bool ready = Engine.RunUntil(() => GameEnergyManager.isInited
            && Singleton<SettingsManager>.Instance.roomSettings.mapsPool.Count > 0
            && Singleton<SettingsManager>.Instance.AISettings.fireRate > 0
            && data.commonLeaderboard.Count > 0, 30);
        Engine.Frame();

        var settings = Singleton<SettingsManager>.Instance;
        Console.WriteLine();
        Console.WriteLine("Character: speed " + settings.characterSettings.speed + ", lives " + settings.characterSettings.lifeCount + ", stamina " + settings.characterSettings.stamina);
        Console.WriteLine("Abilities: rocket speed " + settings.abilitySettings.rocket.speed + ", bomb timer " + settings.abilitySettings.bomb.timer + ", blink orb ammo " + settings.abilitySettings.blinkOrb.ammo + ", lightning delay " + settings.abilitySettings.lightning.attackDelay + ", hook speed " + settings.abilitySettings.hook.hookSpeed + ", teleport offset " + settings.abilitySettings.teleport.XOffset);
        Console.WriteLine("Room: max players " + settings.roomSettings.maxPlayers + ", countdown " + settings.roomSettings.finalCountdownSeconds + " s, maps " + string.Join(", ", settings.roomSettings.mapsPool));
        Console.WriteLine("Energy: " + GameEnergyManager.currentEnergy + " of " + settings.energySettings.maxEnergy + ", run cost " + settings.energySettings.runCost);
        Console.WriteLine("Refills: " + string.Join(", ", settings.products.refills.Select(r => r.Key + " = " + r.Value.coins + " coins")));
        Console.WriteLine("Boosts: " + string.Join(", ", settings.products.boosts.Select(b => b.Key + " = " + b.Value)));
        Console.WriteLine("Avatars: " + string.Join(", ", settings.products.avatars.Keys));
        Console.WriteLine("English: " + settings.language.languages["english"]["welcome"].Replace("\n", " / "));
        Console.WriteLine("Russian: " + settings.language.languages["russian"]["welcome"].Replace("\n", " / "));
        Console.WriteLine("Coin rewards: " + string.Join(", ", settings.roomSettings.coinsRewards) + "; score rewards: " + string.Join(", ", settings.roomSettings.scoreRewards));
        Console.WriteLine("AI: fire rate " + settings.AISettings.fireRate + ", sprint probability " + settings.AISettings.sprintProbability);
        Console.WriteLine("Server: " + PlayerInfoKeeper.serverAdress + (Singleton<NetworkingBase>.Instance.isConnected ? " (connected)" : " (not connected)"));
        Console.WriteLine("User: " + data.coins + " coins, " + data.userScores + " scores; Facebook: " + Singleton<FacebookHandler>.Instance.userProfile.firstName);
        Console.WriteLine("Common leaderboard: " + string.Join(", ", data.commonLeaderboard.Select(i => i.userName + " " + i.scores)));
        Console.WriteLine("Friends leaderboard: " + string.Join(", ", data.friendsLeaderboard.Select(i => i.userName + " " + i.scores)));
        return ready ? 0 : 1;
    }
}
