using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game UI root: shows and hides its panels, and shows the lap on each new lap.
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

    private void Start()
    {
        var checkPoints = Singleton<GameManager>.Instance.checkpointHandler;
        if (checkPoints != null)
        {
            checkPoints.OnNewLapStarted += OnNewLapStarted;
        }
    }

    private void OnNewLapStarted()
    {
        var checkPoints = Singleton<GameManager>.Instance.checkpointHandler;
        if (lapText != null)
        {
            lapText.text = (checkPoints.GetCurrentLap() + 1) + "/" + checkPoints.GetTotalLaps();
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
