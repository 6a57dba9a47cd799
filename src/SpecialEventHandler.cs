using UnityEngine;

public class SpecialEventHandler : MonoBehaviour
{
    public bool isPlayerWon;

    public void OnBotFinished()
    {
    }

    public void OnCharacterDead()
    {
    }

    public void OnCharacterFinished()
    {
    }

    public void OnGameEnd()
    {
    }
}
