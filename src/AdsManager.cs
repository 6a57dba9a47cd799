using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : Singleton<AdsManager>
{
    public string androidGameID;
    public string iOSGameID;
    public bool showInfoLogs;
    public bool showDebugLogs;
    public bool showWarningLogs = true;
    public bool showErrorLogs = true;
    public Action OnAdFinished;
    public Action OnAdSkipped;
    public Action OnAdFailed;
    float adWaitTimeout = 10f;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        // Инициализация Unity Ads с вашим Game ID
        ConfigureAndInitializeUnityAds();
    }

    public void ShowAd()
    {
        var ad = GetComponent<RewardedVideoScript>();
        ad.ShowRewardedVideo();
    }

    IEnumerator ShowRewardedAd()
    {
        var startWaitingTime = Time.time;

        // Проверка наличия готового рекламного блока
        // если за 10 секунд блок не выйграет, то выполнится Action OnAdFailed
        while (!Advertisement.IsReady("rewardedVideo"))
        {
            if (Time.time > startWaitingTime + adWaitTimeout)
            {
                OnAdFailed();
                Debug.Log("BRAKE BY TIMEOUT");
                yield break;
            }
                
            yield return null;
        }

        ShowOptions options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                OnAdFinished();
                break;

            case ShowResult.Skipped:
                OnAdSkipped();
                break;

            case ShowResult.Failed:
                OnAdFailed();
                break;
        }
    }

    public void ConfigureAndInitializeUnityAds()
    {
        // Проверка, был ли уже инициализирован Unity Ads
        if (Advertisement.isInitialized)
        {
            Debug.LogWarning("Unity Ads is already initialized.");
            return;
        }

        // Настройка логирования в соответствии с предоставленными флагами
        Advertisement.debugLevel = Advertisement.DebugLevel.None;

        if (showInfoLogs)
            Advertisement.debugLevel |= Advertisement.DebugLevel.Info;

        if (showDebugLogs)
            Advertisement.debugLevel |= Advertisement.DebugLevel.Debug;

        if (showWarningLogs)
            Advertisement.debugLevel |= Advertisement.DebugLevel.Warning;

        if (showErrorLogs)
            Advertisement.debugLevel |= Advertisement.DebugLevel.Error;

        // Инициализация Unity Ads с вашим Game ID
        string gameId = null;

#if UNITY_ANDROID
        gameId = androidGameID;
#elif UNITY_IOS
        gameId = iOSGameID;
        #elif UNITY_EDITOR
            gameId = androidGameID;
#endif

        Advertisement.Initialize(gameId);
    }

}
