using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game UI root: shows and hides its panels, shows the lap on each new lap, counts down to the
/// start, and shows the final countdown once the first player has finished.
/// </summary>
public class IngameUIManager : Singleton<IngameUIManager>
{
    public GameObject waitingForPlayersWindow;
    public GameObject finalCountDown;
    public GameObject finishPanel;
    public GameObject spectatorPanel;
    public GameObject mobileUI;
    public GameObject joystick;
    public Text lapText;
    public WaitForGameView waitForGameView;

    private void Start()
    {
        var game = Singleton<GameManager>.Instance;
        game.OnStartCountdown += () => StartCoroutine(PreGameCountdown());
        game.OnUserFinished += ShowFinalCountDown;
        game.OnSomeoneFinished += player => ShowFinalCountDown();

        var checkpointHandler = game.checkpointHandler;
        if (checkpointHandler != null)
        {
            checkpointHandler.OnNewLapStarted += OnNewLapStarted;
        }
    }

    private void OnNewLapStarted()
    {
        var checkpointHandler = Singleton<GameManager>.Instance.checkpointHandler;
        if (lapText != null)
        {
            lapText.text = (checkpointHandler.GetCurrentLap() + 1) + "/" + checkpointHandler.GetTotalLaps();
        }
    }

    private IEnumerator PreGameCountdown()
    {
        if (waitForGameView == null)
        {
            yield break;
        }
        waitForGameView.StartPreGameTimeout();
        for (int time = Singleton<SettingsManager>.Instance.roomSettings.preGameTimeoutSeconds; time >= 0; time--)
        {
            waitForGameView.SetTimeoutText(time);
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public void HideWaitingForPlayersWindow()
    {
        SetActive(waitingForPlayersWindow, false);
    }

    /// <summary>
    /// Shows or hides the spectator panel; the camera follows the leader while it is on.
    /// </summary>
    public void SpectatorModOn(bool isOn)
    {
        SetActive(spectatorPanel, isOn);
        Camera.main.GetComponent<SingleCamera>().isSpectator = isOn;
    }

    private void ShowFinalCountDown()
    {
        SetActive(finalCountDown, true);
    }

    public void HideFinalCountDown()
    {
        SetActive(finalCountDown, false);
    }

    public void ShowFinishPanel()
    {
        SetActive(finishPanel, true);
    }

    public void ShowMobileUI()
    {
        SetActive(mobileUI, true);
    }

    public void HideJoystick()
    {
        SetActive(joystick, false);
    }

    private static void SetActive(GameObject panel, bool isActive)
    {
        if (panel != null)
        {
            panel.SetActive(isActive);
        }
    }
}
