/*
 * Lists as text the names of other players who are behind or ahead of the local character by
 * distance, recomputed every FixedUpdate. It waits until NetworkingBase exposes the local
 * character, reads the shared leaderboard from UsersHandler, and skips the entry whose UserId
 * matches the local id.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentsMarkerView : MonoBehaviour
{
    [SerializeField] private Text text;

    [SerializeField] private bool showBehind;
    [SerializeField] private bool showBefore;

    private Character myChar;

    private void TryToInitCharacter()
    {
        if(Singleton<NetworkingBase>.Instance.me != null)
        {
            myChar = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
        }
    }

    private void FixedUpdate()
    {
        if(myChar == null)
        {
            TryToInitCharacter();
            return;
        }

        // Fallback shown when the enabled lists come out empty.
        text.text = "No players";

        if (showBehind)
        {
            text.text = ShowBehind().Length > 0 ? ShowBehind() : text.text;
        }

        if (showBefore)
        {
            // Checked after the behind list, so with both flags on and someone ahead, the ahead
            // names replace the behind names.
            text.text = ShowBefore().Length > 0 ? ShowBefore() : text.text;
        }
    }

    private string ShowBehind()
    {
        var leaderBoard = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard;
        var myDistance = myChar.currentDistance;

        var returningValue = string.Empty;

        foreach (var player in leaderBoard)
        {
            if (player.UserId == Singleton<NetworkingBase>.Instance.me.id)
            {
                continue;
            }

            // Strictly smaller: players at exactly the same distance appear in neither list.
            if (player.UserDistance < myDistance)
            {
                // Names are joined with a trailing space, e.g. "A B ".
                returningValue += player.UserName + " ";
            }
        }
        return returningValue;
    }

    private string ShowBefore()
    {
        var leaderBoard = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard;
        var myDistance = myChar.currentDistance;

        var returningValue = string.Empty;

        foreach (var player in leaderBoard)
        {
            if (player.UserId == Singleton<NetworkingBase>.Instance.me.id)
            {
                continue;
            }

            if (player.UserDistance > myDistance)
            {
                returningValue += player.UserName + " ";
            }
        }

        return returningValue;
    }
}
