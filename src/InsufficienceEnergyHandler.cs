using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the out-of-energy panel. It offers an ad for energy within a per-period limit, refreshes
/// a countdown to the next energy point once per second, and sells energy packs for coins. Watching
/// an ad first asks the server for a transaction pause and shows the ad only when the pause-started
/// event arrives. Buying a pack checks coins locally, sends BeginPurchase, records the purchase
/// with BoosterManager, adds the energy and switches the windows at once.
/// </summary>
public class InsufficienceEnergyHandler : MonoBehaviour {

    #region Properties
    [SerializeField]
    GameObject PrincessInScene;

    [SerializeField]
    GameObject energyShopWindow;

    [SerializeField]
    GameObject watchAdButton;

    [SerializeField]
    List<GameObject> energyShopButtons;

    [SerializeField]
    GameObject InsufficientMoney;

    [SerializeField]
    private Text timeLeftForRestore;

    /// <summary>
    /// Time.time at which the timer text is next refreshed; it starts at 0, so the first update
    /// after init refreshes immediately.
    /// </summary>
    private float nextTime;
    private float refreshTime = 1; //seconds
    #endregion

    #region Ads
    //Ads
    public void CheckWatchAdStatus()
    {
        //Check amount over period
        if (PlayerInfoKeeper.adsBlockTimePeriodEnd <= DateTime.Now)
        {
            //Reset it
            PlayerInfoKeeper.wachedAdsAmountInOnePeriod = 0;
            watchAdButton.SetActive(true);
        }
        else
        {
            //Hide, if over period
            if (PlayerInfoKeeper.wachedAdsAmountInOnePeriod >= Singleton<SettingsManager>.Instance.energySettings.adsAmountPerPeriod)
            {
                // The ad limit for the current period is used up, so the button stays hidden until
                // the period ends.
                watchAdButton.SetActive(false);
            }
            else
            {
                watchAdButton.SetActive(true);
            }
        }


    }

    private void OnEnable()
    {
        CheckWatchAdStatus();
    }

    public void WatchAddToRefillEnergy()
    {
        // Removing the handler before adding it stops repeated presses from stacking handlers;
        // ShowAd also removes itself, so it runs once per request.
        Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted -= ShowAd;
        Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted += ShowAd;
        Singleton<NetworkingBase>.Instance.SendStartTransactionPause();
    }

    private void ShowAd()
    {
        Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted -= ShowAd;

        //Restart the period
        if (PlayerInfoKeeper.wachedAdsAmountInOnePeriod == 0)
        {
            // The period starts with the first ad and lasts refreshWatchAdsTimeInMin. Example:
            // with a limit of 3 and 60 minutes, after three ads the button stays hidden until 60
            // minutes after the first one.
            PlayerInfoKeeper.adsBlockTimePeriodEnd = System.DateTime.Now.AddMinutes(Singleton<SettingsManager>.Instance.energySettings.refreshWatchAdsTimeInMin);
        }
        //Increase the amount counter
        PlayerInfoKeeper.wachedAdsAmountInOnePeriod++;

        Singleton<AdsManager>.Instance.ShowAd();
        // The panel hides itself right after the ad starts; the energy comes from the ad-finished
        // handler that GameEnergyManager.Init subscribes.
        gameObject.SetActive(false);
    }

    #endregion

    #region Timer

    void Update()
    {
        // Does nothing until GameEnergyManager.isInited is true.
        if (GameEnergyManager.isInited)
        {
            if (Time.time >= nextTime)
            {
                nextTime = Time.time + refreshTime;
                ShowRestoreTime();
            }            
        }
    }

    void ShowRestoreTime()
    {
        if (GameEnergyManager.energyRestoreTime.TotalSeconds <= 0)
        {
            timeLeftForRestore.text = "00:00";
            return;
        }

        // Uses total minutes, so times over an hour show as for example "75:03" and do not wrap;
        // 130 s shows as "02:10".
        int timerMinutes = (int)GameEnergyManager.energyRestoreTime.TotalMinutes;
        int timerSeconds = GameEnergyManager.energyRestoreTime.Seconds;

        string minites = timerMinutes + ":";
        if (timerMinutes < 10)
        {
            minites = "0" + timerMinutes + ":";
        }

        string seconds = "" + timerSeconds;
        if (timerSeconds < 10)
        {
            seconds = "0" + timerSeconds;
        }

        timeLeftForRestore.text = minites + seconds;
    }

    #endregion

    #region EnergyShop
    //Open energyShop
    public void OpenEnergyShop()
    {
        InitializeEnergyShopButtons();
    }

    public void InitializeEnergyShopButtons()
    {
        // Needs at least three buttons, each with a child named "Price" that holds a Text; the
        // prices come from the boosts dictionary under each pack key.
        energyShopButtons[0].transform.Find("Price").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.products.boosts["energy.pack1"].ToString();
        energyShopButtons[1].transform.Find("Price").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.products.boosts["energy.pack3"].ToString();
        energyShopButtons[2].transform.Find("Price").GetComponent<Text>().text = Singleton<SettingsManager>.Instance.products.boosts["energy.pack10"].ToString();
    }

    public void OnShopButtonPressed(int buttonNumber)
    {
        // Buttons are numbered from 1; any other number does nothing.
        switch (buttonNumber)
        {
            case 1:
                BuyEnergyPack(1);
                break;
            case 2:
                BuyEnergyPack(3);
                break;
            case 3:
                BuyEnergyPack(10);
                break;
            default:
                break;
        }
    }

    //Buy Pack
    public void BuyEnergyPack(int Amount) //Amount = 1;3;10
    {
        //Take token from player if possible
        //Check token amount
        if (Singleton<NetworkingBase>.Instance.GetComponent<DataOperationsHandler>().coins >= Singleton<SettingsManager>.Instance.products.boosts["energy.pack" + Amount])
        {
            // Coins are checked against the price only on the client; the energy is added and the
            // windows switched without waiting for a server reply. An Amount other than 1, 3 or 10
            // has no entry in the boosts dictionary, so the lookup throws.
            Singleton<NetworkingBase>.Instance.BeginPurchase(NetworkBase.Serialization.PurchaseType.booster, "energy.pack" + Amount, 0);
            BoosterManager.PurchaseDone(Amount, Singleton<SettingsManager>.Instance.products.boosts["energy.pack" + Amount], "energy.pack" + Amount);
            //Restore player`s energy
            GameEnergyManager.AddEnergy(Amount);

            energyShopWindow.SetActive(false);
            gameObject.SetActive(false);
            PrincessInScene.SetActive(true);
        }
        else
        {
            //open player token shop
            InsufficientMoney.SetActive(true);
        }
    }

    #endregion
}
