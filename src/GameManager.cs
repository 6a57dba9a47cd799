/*
 * Singleton that holds the match state and exposes Action events the scene subscribes to for
 * readiness, countdown and finishing. HandleRoomReady either starts at once or enters
 * StartCountdown and starts after a delay. StartGame raises OnRoomIsReady, toggles every player's
 * model and sets ActiveGame. The two HandleUserFinished overloads mark finishers and raise
 * OnUserFinished for the local player or OnSomeoneFinished for others. HandleAllUsersAreFinished
 * merges the leaderboard and raises OnAllUsersAreFinished, and CheckDisconnectionByTimeOut
 * compares the time stored by SetLastReceiveTime against a five-second limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = System.Random;

public class GameManager : Singleton<GameManager> {
    public enum GameState {
        WaitingForPlayers,
        ActiveGame,
        StartCountdown,
        SegmentStartCountdown,
        RushTime,
        UserFinished,
        AllUsersAreFinished
    }

    public GameState gameState;

    /// <summary>
    /// Some of these are invoked without a null check, such as OnGameInited in Start and
    /// OnUserFinished, so they need a subscriber before those calls run.
    /// </summary>
    public Action OnRoomIsReady;
    public Action OnGameInited;
    public Action OnStartCountdown;
    public Action OnUserFinished;
    public Action<PlayerInfo> OnSomeoneFinished;
    public Action OnAllUsersAreFinished;

    public Action OnPlayerDisqualified;
    public Action OnSpecialBotDisqualified;

    private RulesHanlder rulesHandler;

    protected float lastReceiveTime;
    public bool isFinished { get; private set; }

    public SegmentHandler segmentHandler;
    public CheckPointHandler checkpointHandler;
    public ObstacleHandler obstacleHandler;
    public UsersHandler usersHandler;
    public SpecialEventHandler specialEventHandler;

    protected float disconnectionTimeOut = 5;

    private bool specialEventWon = true;

    private void Start() {
        // Rooms flagged as always active skip waiting for players and go straight to readiness
        // handling.
        if (SettingsManager.Instance.roomSettings.isAllwaysActive) {
            HandleRoomReady();
        }

        this.rulesHandler = GetComponent<RulesHanlder>();
        OnGameInited.Invoke();
    }

    public void Leave() {
        // Only AI-controlled characters leave on their own.
        if (SettingsManager.Instance.characterSettings.isAI) {
            StartCoroutine(LeaveWithDelay());
        }
    }

    /// <summary>
    /// Waits three seconds, sends the logout, waits one more second, then loads MainMenu.
    /// </summary>
    private IEnumerator LeaveWithDelay() {
        yield return new WaitForSeconds(3);

        NetworkingBase.Instance.SendLogOut();
        yield return new WaitForSeconds(1);

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    public void SetLastReceiveTime() {
        this.lastReceiveTime = Time.time;
    }

    public bool CheckDisconnectionByTimeOut() {
        // Example: with two users, state ActiveGame and the last receive 5.2 seconds ago, this
        // returns true; a solo room, a waiting room or a finished game never times out.
        bool result = (gameState != GameState.WaitingForPlayers)
            && (gameState != GameState.AllUsersAreFinished)
            && (usersHandler.usersCount > 1)
            && (Time.time - this.lastReceiveTime >= disconnectionTimeOut);
        return result;
    }

    public void HandleRoomReady() {
        // With the start timeout disabled, the game starts immediately and no countdown state is
        // entered.
        if (!SettingsManager.Instance.roomSettings.isStartGameTimeoutEnabled) {
            StartGame();
        } else {
            IngameUIManager.Instance.HideWaitingForPlayersWindow();
            gameState = GameState.StartCountdown;

            if (PlayerInfoKeeper.tutorial) {
                var ambient = this.transform.Find("Sound");
                var soundController = ambient.Find("GameStart").GetComponent<SoundController>();

                soundController.Play(false);
            }

            if (OnStartCountdown != null) {
                OnStartCountdown();
            }

			// The "Run Tutor" map uses a fixed one-second countdown instead of the configured
			// pre-game timeout.
			if (SettingsManager.Instance.roomSettings.mapName == "Run Tutor")
			{
				StartCoroutine(RunWithDelay(1));
			}
			else
			{
				StartCoroutine(RunWithDelay(SettingsManager.Instance.roomSettings.preGameTimeoutSeconds));
			}
		}

        // The energy decrease runs on both the immediate and the countdown path.
        if (PlayerInfoKeeper.tutorial) {
            GameEnergyManager.DecreaseEnergy();
        }
    }

    public void DisqualifyPlayer(int id) {
        rulesHandler.DisqualifyPlayer(id);

        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
            specialEventHandler.OnCharacterDead();
        }
    }

    private IEnumerator RunWithDelay(float delay) {
        // The realtime wait ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);

        StartGame();
    }

    private void StartGame() {
        if (OnRoomIsReady != null) {
            OnRoomIsReady();
        }

        var players = Camera.main.GetComponent<NetworkOperaionsHandler>().players;
        foreach (var player in players) {
            player.Value.transform.Find("ModelView").GetComponent<ModelView>().SetStartToggle();
        }

        gameState = GameState.ActiveGame;

        GameLogger.WriteLog("READY! SET! GO!");
    }

    /// <summary>
    /// This overload, called by RulesHanlder's instant finish, marks the local player finished,
    /// jumps straight to AllUsersAreFinished and then lets AI players leave.
    /// </summary>
    public void HandleUserFinished() {
        usersHandler.GetMyCharInfo().IsFinished = true;

        OnUserFinished();

        GameLogger.WriteLog("I'm finished.");

		PlayFinishSound();

        gameState = GameState.AllUsersAreFinished;
        isFinished = true;

        IngameUIManager.Instance.SpectatorModOn(true);

        Camera.main.GetComponent<SingleCamera>().cameraOffset.x = 0;

        usersHandler.GetMyCharInfo().IsFinished = true;

        Leave();
    }

    public void HandleUserFinished(PlayerInfo player) {
        // Once the match is over, the leaderboard entry is left unchanged.
        if (this.gameState != GameState.AllUsersAreFinished) {
            usersHandler.usersLeaderBoard.Find(user => user.UserId == player.UserId).IsFinished = true;
        }

        if (player.GetComponent<NetworkView>().id == NetworkingBase.Instance.me.id) {
            OnUserFinished();
            GameLogger.WriteLog("I'm finished.");

            PlayFinishSound();

            // Unlike the parameterless overload, this sets UserFinished, a state in which
            // RulesHanlder ignores player removals.
            gameState = GameState.UserFinished;
            isFinished = true;

            if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
                specialEventHandler.OnCharacterFinished();
            }
        } else {
            OnSomeoneFinished(player);
        }

        GameLogger.WriteLog(player.UserName + " finished");
    }

    public void HandleAllUsersAreFinished(List<PlayerInfo> leaderboard = null) {
        usersHandler.MergeLeaderBoards(leaderboard);
        IngameUIManager.Instance.HideFinalCountDown();
        IngameUIManager.Instance.ShowFinishPanel();

        OnAllUsersAreFinished();
            
        gameState = GameState.AllUsersAreFinished;

        GameLogger.WriteLog("All Players are finished");

        Camera.main.GetComponent<SingleCamera>().cameraOffset.x = 0;

        // In BotEvent mode the event handler is told the character finished, then that the game
        // ended.
        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
            specialEventHandler.OnCharacterFinished();
        }

        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
            specialEventHandler.OnGameEnd();
        }
    }

	private void PlayFinishSound()
	{
		// Plays the clip once, unlooped, from the GameEnd child under this object's Sound child.
		var ambient = this.transform.Find("Sound");
		var soundController = ambient.Find("GameEnd").GetComponent<SoundController>();

        if (soundController != null)
            soundController.Play(false);
	}
}
