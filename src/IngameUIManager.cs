using UnityEngine;

public class IngameUIManager : Singleton<IngameUIManager>
{
    public void HideWaitingForPlayersWindow()
    {
    }

    public void SpectatorModOn(bool isOn)
    {
    }

    public void HideFinalCountDown()
    {
    }

    public void ShowFinishPanel()
    {
    }

    public void ShowMobileUI()
    {
    }

    public void HideJoystick()
    {
    }
}
