/*
 * Sends gameplay analytics for a match through DevToDev. Awake hooks GameManager events and bumps
 * the session counter. Start waits until the local networked player exists, then hooks obstacle,
 * missile, ability-collision and room-ready events and reports the previous session's length.
 * Room-ready records life and shield totals that later events reuse, and the end of the user's
 * game reports the result and, in bot events, updates stored win and loss counts. Update counts
 * seconds, which OnApplicationQuit saves for the next report.
 */
using System;
using System.Collections.Generic;
using DevToDev;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class GameAnalyticsBehaviuor : MonoBehaviour
{
    /// <summary>
    /// Seconds between increments of inGameSeconds.
    /// </summary>
    private float refreshTime = 1;
    
    private DateTime userJoinedRoom;
    private DateTime userStartedGame;
    private DateTime userStartedApp;

    private int totalLifes;
    private int totalShields;

    private Character myChar;

    private float nextTime;
    private int inGameSeconds;

    private void Awake()
    {
        GameManager.Instance.OnGameInited += OnGameIsInited;
        // EndSession closes the analytics session that OnGameStarted opens with StartSession.
        GameManager.Instance.OnAllUsersAreFinished += Analytics.EndSession;
        GameManager.Instance.OnUserFinished += OnGameEnded;

        // Время начала игры
        userStartedGame = DateTime.Now;
        // The incremented id is what Start compares with 2 and what events report as SessionId.
        PlayerInfoKeeper.currentSessionId++;
    }

    IEnumerator Start()
    {
        // Both waits are needed because myChar and the events hooked below come from the local
        // player object, which may not exist yet.
        while (NetworkingBase.Instance == null)
        {
            yield return null;
        }

        while (NetworkingBase.Instance.me == null)
        {
            yield return null;
        }

        GameManager.Instance.obstacleHandler.onCharacterHit += OnObstacleHit;

        myChar = NetworkingBase.Instance.me.GetComponent<Character>();
        myChar.abilityHandler.onMissileRecieved += OnMissileRecieved;

        // The avatar id is read when the room becomes ready, not at subscription time.
        GameManager.Instance.OnRoomIsReady += () =>
        {
            OnGameStarted(myChar.info.currentAvatar);
        };

        myChar.abilityHandler.gameObject.GetComponent<AbilityView>().onMyAbilityCollided += SendAbilityCollisionAnalticsEvent;

        // Session id 2 is reported as FirstLaunch and every other id as PrevSession; both carry
        // prevSessionTime, which OnApplicationQuit last stored.
        if (PlayerInfoKeeper.currentSessionId == 2)
        {
            CustomEventParams requestParams = new CustomEventParams();
            requestParams.AddParam("SessionTime", PlayerInfoKeeper.prevSessionTime);
            requestParams.AddParam("TotalGamesPlayed", PlayerInfoKeeper.currentSessionId);
            Analytics.CustomEvent("FirstLaunch", requestParams);
        }
        else
        {
            CustomEventParams requestParams = new CustomEventParams();
            requestParams.AddParam("SessionTime", PlayerInfoKeeper.prevSessionTime);
            Analytics.CustomEvent("PrevSession", requestParams);
        }
    }

    private void Update()
    {
        // nextTime starts at 0, so the first frame counts a second; each later tick is due one
        // refreshTime after the frame that set it, e.g. frames at 0 and 1.02 give counts 1 and 2
        // with nextTime 2.02, so the count can lag play time.
        if (Time.time >= nextTime)
        {
            nextTime = Time.time + refreshTime;
            inGameSeconds++;
        }
    }

    private void OnGameIsInited()
    {
        userJoinedRoom = DateTime.Now;
    }

    private void OnGameStarted(int currentCharacterId)
    {
        // Засекаем игровое время текущей сессии
        userStartedGame = DateTime.Now;

        // Начало аналитической сессии пользователя
        Analytics.StartSession();

        // Время ожидания в комнате
        var waitedForGameStart = Convert.ToInt32(userStartedGame.Subtract(userJoinedRoom).TotalSeconds);

        // Captured once here and sent unchanged with every later event of the match.
        totalShields = myChar.currentMana;
        totalLifes = myChar.config.lifeCount;

        // BOOSTERS HERE
        if (PlayerInfoKeeper.isLifeBoostersActivated)
        {
            // An active life booster counts as one extra life, e.g. lifeCount 3 reports 4.
            totalLifes++;
        }

        CustomEventParams requestParams = new CustomEventParams();
        requestParams.AddParam("CharacterId", currentCharacterId);
        requestParams.AddParam("SessionId", PlayerInfoKeeper.currentSessionId);
        requestParams.AddParam("WaitedForGameStart", waitedForGameStart);
        requestParams.AddParam("CurrentMap", CurrentScene());
        requestParams.AddParam("TotalShields", totalShields);
        requestParams.AddParam("TotalLifes", totalLifes);

        if (isBotGame)
        {
            requestParams.AddParam("botGame", "true");
            requestParams.AddParam("botAvatar", SettingsManager.Instance.gameModeSettings.CurrentSpecialEventInfo.opponentAvatarId);
            requestParams.AddParam("streak", PlayerInfoKeeper.currentSpecialEventCount);
        }
        
        Analytics.CustomEvent("OnGameStarted", requestParams);
    }

    private void OnMissileRecieved(AbilityType type)
    {
        CustomEventParams requestParams = new CustomEventParams();
        var currentCheckPoint = GameManager.Instance.checkpointHandler.GetCurrentCheckPoint();
        requestParams.AddParam("CheckPoint", currentCheckPoint);
        // Missile and obstacle deaths share the OnCharacterDead event and differ only in
        // DeathReason, which is "Ability " or "Obstacle " plus the type name.
        requestParams.AddParam("DeathReason", "Ability " + type);
        requestParams.AddParam("SessionId", PlayerInfoKeeper.currentSessionId);
        requestParams.AddParam("CurrentMap", CurrentScene());
        requestParams.AddParam("TotalShields", totalShields);
        requestParams.AddParam("TotalLifes", totalLifes);

        if (isBotGame)
        {
            requestParams.AddParam("botGame", "true");
        }

        Analytics.CustomEvent("OnCharacterDead", requestParams);
    }

    private void SendAbilityCollisionAnalticsEvent(AbilityType abilityType, AbilityView.AbilityCollisionType collisionType)
    {
        CustomEventParams requestParams = new CustomEventParams();
        var currentCheckPoint = GameManager.Instance.checkpointHandler.GetCurrentCheckPoint();
        requestParams.AddParam("CheckPoint", currentCheckPoint);
        requestParams.AddParam("AbilityType", abilityType.ToString());
        requestParams.AddParam("CollisionResult", collisionType.ToString());
        requestParams.AddParam("SessionId", PlayerInfoKeeper.currentSessionId);
        requestParams.AddParam("CurrentMap", CurrentScene());
        requestParams.AddParam("TotalShields", totalShields);
        requestParams.AddParam("TotalLifes", totalLifes);

        if (isBotGame)
        {
            requestParams.AddParam("botGame", "true");
        }

        Analytics.CustomEvent("AbilityCollision", requestParams);
    }

    private void OnObstacleHit(ObstacleTypeEnum obstacleType)
    {
        CustomEventParams requestParams = new CustomEventParams();
        var currentCheckPoint = GameManager.Instance.checkpointHandler.GetCurrentCheckPoint();
        requestParams.AddParam("CheckPoint", currentCheckPoint);
        requestParams.AddParam("DeathReason", "Obstacle " + obstacleType.ToString());
        requestParams.AddParam("SessionId", PlayerInfoKeeper.currentSessionId);
        requestParams.AddParam("CurrentMap", CurrentScene());
        requestParams.AddParam("TotalShields", totalShields);
        requestParams.AddParam("TotalLifes", totalLifes);

        if (isBotGame)
        {
            requestParams.AddParam("botGame", "true");
        }

        Analytics.CustomEvent("OnCharacterDead", requestParams);
    }

    private void OnGameEnded()
    {

        // Position 1 counts as a victory; any other position is reported as false.
        int userPosition = NetworkingBase.Instance.me.GetComponent<Character>().info.position;
        var gameDuration = Convert.ToInt32(DateTime.Now.Subtract(userStartedGame).TotalSeconds);

        CustomEventParams requestParams = new CustomEventParams();
        requestParams.AddParam("IsVictory", userPosition == 1 ? "true" : "false");
        requestParams.AddParam("TotalShields", totalShields);
        requestParams.AddParam("TotalLifes", totalLifes);
        requestParams.AddParam("GameDuration", gameDuration);
        requestParams.AddParam("CurrentMap", CurrentScene());

        if (isBotGame)
        {
            requestParams.AddParam("botGame", "true");
            requestParams.AddParam("botAvatar", SettingsManager.Instance.gameModeSettings.CurrentSpecialEventInfo.opponentAvatarId);
            requestParams.AddParam("streak", PlayerInfoKeeper.currentSpecialEventCount);
            requestParams.AddParam("isPlayerWon", GameManager.Instance.specialEventHandler.isPlayerWon.ToString());

            CustomEventParams eventParams = new CustomEventParams();

            eventParams.AddParam("PlayerVictory", GameManager.Instance.specialEventHandler.isPlayerWon.ToString());

            // Win and loss counts are stored per streak value: the count for the current streak is
            // read, incremented and written back before the totals are sent, e.g. streak 3 with
            // two earlier wins stores and reports 3 Victories.
            if (GameManager.Instance.specialEventHandler.isPlayerWon)
            {
                int wins = PlayerInfoKeeper.GetEventCountWon(PlayerInfoKeeper.currentSpecialEventCount);
                wins++;
                PlayerInfoKeeper.SetEventCountWon(PlayerInfoKeeper.currentSpecialEventCount, wins);
            }
            else
            {
                int looses = PlayerInfoKeeper.GetEventCountLost(PlayerInfoKeeper.currentSpecialEventCount);
                looses++;
                PlayerInfoKeeper.SetEventCountLost(PlayerInfoKeeper.currentSpecialEventCount, looses);
            }
                      

            eventParams.AddParam("Victories", PlayerInfoKeeper.GetEventCountWon(PlayerInfoKeeper.currentSpecialEventCount));
            eventParams.AddParam("Fails", PlayerInfoKeeper.GetEventCountLost(PlayerInfoKeeper.currentSpecialEventCount));

            eventParams.AddParam("CurrentEventCount", PlayerInfoKeeper.currentSpecialEventCount);

            eventParams.AddParam("TotalShields", totalShields);
            eventParams.AddParam("TotalLifes", totalLifes);
            eventParams.AddParam("GameDuration", gameDuration);

            // The event name embeds the streak, e.g. "SpecialEvent [3]", so each streak level is a
            // separate event.
            Analytics.CustomEvent("SpecialEvent [" + PlayerInfoKeeper.currentSpecialEventCount + "]", eventParams);
        }



        Analytics.CustomEvent("UserFinished", requestParams);
    }

    string CurrentScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    bool isBotGame
    {
        get
        {
            // Bot games add botGame and related fields to each event.
            return SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent;
        }
    }

    private void OnApplicationQuit()
    {
        // Read back by the next Start as the SessionTime parameter.
        PlayerInfoKeeper.prevSessionTime = inGameSeconds;
    }
}
