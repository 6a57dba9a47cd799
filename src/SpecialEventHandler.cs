using UnityEngine;

/// <summary>
/// The duel against the special bot: the player wins by finishing first, and loses when the bot
/// finishes first or the player dies. The first of these decides; the end of the game closes it.
/// </summary>
public class SpecialEventHandler : MonoBehaviour
{
    public bool isPlayerWon = true;

    private bool isDecided;

    private void Awake()
    {
        Singleton<GameManager>.Instance.specialEventHandler = this;
    }

    public void OnBotFinished()
    {
        Decide(false);
    }

    public void OnCharacterDead()
    {
        Decide(false);
    }

    public void OnCharacterFinished()
    {
        Decide(true);
    }

    public void OnGameEnd()
    {
        isDecided = true;
    }

    private void Decide(bool isWon)
    {
        if (!isDecided)
        {
            isPlayerWon = isWon;
            isDecided = true;
        }
    }
}
