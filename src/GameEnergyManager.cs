/*
 * Works out the player's energy from a full-restore timestamp and a count of points above the
 * maximum, both held in PlayerInfoKeeper, instead of storing the energy itself. While the
 * timestamp lies in the future, each restoreEnergyTime seconds remaining counts as one missing
 * point. Spending moves the timestamp later, adding moves it earlier, and anything above the
 * maximum goes into additionalEnergyPoints. Init links ad completion to IncreaseEnergy.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameEnergyManager
{
    public static bool isInited = false;

    /// <summary>
    /// Example: max 5, restore 60 s, 130 s left. The count starts at 4, drops to 3 when 70 s remain
    /// and to 2 when 10 s remain, then the loop stops, so it returns 2.
    /// </summary>
    public static int currentEnergy
    {
        get
        {
            if (PlayerInfoKeeper.additionalEnergyPoints > 0)
            {
                return Singleton<SettingsManager>.Instance.energySettings.maxEnergy + PlayerInfoKeeper.additionalEnergyPoints;
            }

            // Truncated to whole seconds; any time left at all means at least one point is
            // missing.
            int currentValue = (int)(PlayerInfoKeeper.fullEnergyRestoreTime - System.DateTime.Now).TotalSeconds;
            if (currentValue > 0)
            {
                int resultValue = Singleton<SettingsManager>.Instance.energySettings.maxEnergy - 1;
                while (currentValue > 0)
                {
                    currentValue -= Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime;
                    if (currentValue > 0)
                    {
                        resultValue--;
                    }
                    else
                    {
                        currentValue = 0;
                    }
                }

                return resultValue;
            }
            else
            {
                return Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
            }
        }
    }

    /// <summary>
    /// The time until the next point is the remaining time modulo restoreEnergyTime, where an exact
    /// multiple gives a full period. Example: 130 s with 60 s periods gives 10 s, and 120 s gives
    /// 60 s.
    /// </summary>
    public static TimeSpan energyRestoreTime
    {
        get
        {
            if (PlayerInfoKeeper.additionalEnergyPoints > 0)
            {
                return new TimeSpan();
            }

            var currentValue = PlayerInfoKeeper.fullEnergyRestoreTime - System.DateTime.Now;
            if (currentValue.TotalSeconds > 0)
            {
                var result = new TimeSpan(0,0,0,Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime);
                while ((currentValue - result).TotalSeconds > 0)
                {
                    currentValue -= result;
                }

                return currentValue;
            }
            else
            {
                return new TimeSpan();
            }
        }
    }

    public static void Init()
    {
        Singleton<AdsManager>.Instance.OnAdFinished += IncreaseEnergy;
    }

    /// <summary>
    /// Only checks that the energy covers runCost; it spends nothing, so DecreaseEnergy has to be
    /// called separately.
    /// </summary>
    public static bool TryStartBattle()
    {
        bool isEnoughEnergy = false;

        if (currentEnergy >= Singleton<SettingsManager>.Instance.energySettings.runCost)
        {
            isEnoughEnergy = true;

        }

        return isEnoughEnergy;
    }

    static void ShowAd()
    {
        Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted -= ShowAd;

        Singleton<AdsManager>.Instance.ShowAd();
    }

    /// <summary>
    /// Below the maximum the points go through AddEnergy, which can still move any overflow into
    /// the extra points; at or above the maximum they go straight into additionalEnergyPoints.
    /// </summary>
    static void IncreaseEnergy()
    {
        if (currentEnergy < Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
        {
            AddEnergy(Singleton<SettingsManager>.Instance.energySettings.restoryEnergyPerAdShow);
        }
        else
        {
            PlayerInfoKeeper.additionalEnergyPoints += Singleton<SettingsManager>.Instance.energySettings.restoryEnergyPerAdShow;
        }
    }


    public static void DecreaseEnergy()
    {
        int currentCharge = currentEnergy;
        // When energy is full, the clock is restarted from now so that added time counts from the
        // present and not from a past timestamp.
        if (currentCharge >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
        {
            PlayerInfoKeeper.fullEnergyRestoreTime = System.DateTime.Now;
        }
        currentCharge -= Singleton<SettingsManager>.Instance.energySettings.runCost;
        // Example: max 5 with 3 extra points (energy 8) and cost 2 gives 6, leaving 1 extra point
        // and no restore time.
        if (currentCharge >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
        {
            PlayerInfoKeeper.additionalEnergyPoints = currentCharge - Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
            PlayerInfoKeeper.fullEnergyRestoreTime = System.DateTime.Now;
        }
        else
        {
            PlayerInfoKeeper.additionalEnergyPoints = 0;
            // The min charges time only for points that drop below the maximum. Example: max 5,
            // energy 6, cost 2 gives 4, which adds one restore period; a full 5 with cost 2 adds
            // two periods.
            PlayerInfoKeeper.fullEnergyRestoreTime += new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime * Math.Min(Singleton<SettingsManager>.Instance.energySettings.runCost, Singleton<SettingsManager>.Instance.energySettings.maxEnergy - currentCharge));
        }
    }

    /// <summary>
    /// Below the maximum, each added point moves the timestamp one restore period earlier. Example:
    /// energy 2 of 5 plus 1 gives 3.
    /// </summary>
    public static void AddEnergy(int Amount)
    {
        int currentCharge = currentEnergy + Amount;
        if (currentCharge >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
        {
            PlayerInfoKeeper.additionalEnergyPoints = currentCharge - Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
            PlayerInfoKeeper.fullEnergyRestoreTime = System.DateTime.Now;
        }
        else
        {
            PlayerInfoKeeper.additionalEnergyPoints = 0;
            PlayerInfoKeeper.fullEnergyRestoreTime -= new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime * Amount);
        }
    }
}
