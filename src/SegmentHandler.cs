using System.Collections;
using UnityEngine;

/// <summary>
/// A map raced in segments; each child marks where a segment starts. When everyone is disqualified
/// before the last segment, the players score by position and the next segment starts after a
/// countdown. The others are told by the checkpoint event.
/// </summary>
public class SegmentHandler : MonoBehaviour
{
    private int currentSegment;

    private void Awake()
    {
        Singleton<GameManager>.Instance.segmentHandler = this;
    }

    public bool CanUserFinish()
    {
        return currentSegment >= transform.childCount - 1;
    }

    private void Update()
    {
        var game = Singleton<GameManager>.Instance;
        if (game.gameState == GameManager.GameState.ActiveGame && game.usersHandler.usersLeaderBoard.TrueForAll(user => user.IsPlayerDisqualified))
        {
            StartSegmentCountdown();
        }
    }

    public void StartSegmentCountdown()
    {
        if (Singleton<GameManager>.Instance.gameState == GameManager.GameState.ActiveGame && !CanUserFinish())
        {
            StartCoroutine(SegmentCountdown());
        }
    }

    private IEnumerator SegmentCountdown()
    {
        var game = Singleton<GameManager>.Instance;
        game.gameState = GameManager.GameState.SegmentStartCountdown;
        game.usersHandler.SetUserPoints();
        game.GetComponent<RulesHanlder>().OnSegmentStartCountdown();

        currentSegment++;
        Singleton<NetworkingBase>.Instance.me.transform.position = transform.GetChild(currentSegment).position;
        if (game.checkpointHandler != null)
        {
            game.checkpointHandler.RecalculateCurrentCheckPoint();
        }

        yield return new WaitForSeconds(Singleton<SettingsManager>.Instance.roomSettings.preSegmentStartTimeoutSeconds);
        game.gameState = GameManager.GameState.ActiveGame;
    }
}
