/*
 * Shows the race standings and a connected-player count as UI text, rebuilt every FixedUpdate from
 * the UsersHandler leaderboard list, and keeps one icon object per player under playersIcons.
 * Start waits until the handler exists, then subscribes to its add and remove events. Icons are
 * created when a player is added and found again on removal by the text of their "UserName" child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardView : MonoBehaviour
{
    [SerializeField] private Text leaderBoardText;
    [SerializeField] private Text connectedPlayersText;
    [SerializeField] private Transform playersIcons;
    [SerializeField] private GameObject playerIconPrefab;
    /// <summary>
    /// Spawned icons in the order players were added; entries can turn null once their object is
    /// destroyed.
    /// </summary>
    [SerializeField] private List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// UsersHandler registers itself in its own Start, so this yields frames until the handler is
    /// set before subscribing.
    /// </summary>
    private IEnumerator Start()
    {
        while (Singleton<GameManager>.Instance.usersHandler == null)
        {
            yield return null;
        }
        Singleton<GameManager>.Instance.usersHandler.OnPlayerAdded += OnPlayerAdded;
        Singleton<GameManager>.Instance.usersHandler.OnPlayerRemoved += OnPlayerRemoved;
    }

    private void FixedUpdate()
    {
        CreateLeaderboardText(leaderBoardText);
        CreateUserConnectedText(connectedPlayersText);
    }

    private void OnPlayerAdded(PlayerInfo player)
    {
        var newPlayerIcon = Instantiate(playerIconPrefab, playersIcons);

        var playerIconImage = newPlayerIcon.GetComponent<Image>();
        var playerNameText = newPlayerIcon.transform.Find("UserName").GetComponent<Text>();

        // The avatar sprite is chosen by index, so currentAvatar must be a valid index into
        // avatarsList.
        playerIconImage.sprite = Singleton<SettingsManager>.Instance.characterSettings.avatarsList[player.currentAvatar];
        playerNameText.text = player.UserName;

        players.Add(newPlayerIcon);

        // Forces the icon's local scale to one after it has been placed under playersIcons,
        // whatever scale it came in with.
        newPlayerIcon.transform.localScale = Vector3.one;
    }

    private void OnPlayerRemoved(PlayerInfo user)
    {
        // Icons are matched by the name they display, so with duplicate names only the first icon
        // found is removed.
        foreach (var item in players)
        {
            // Destroyed Unity objects compare equal to null, so stale entries are passed over.
            if(item == null)
            {
                continue;
            }

            var playerNameText = item.transform.Find("UserName").GetComponent<Text>();

            if(playerNameText.text == user.UserName)
            {
                players.Remove(item);
                Destroy(item);
                // Leaving right after Remove matters: continuing the foreach over the changed list
                // would throw.
                break;
            }
        }
    }

    private void CreateUserConnectedText(Text connectedPlayersText)
    {
        if (connectedPlayersText == null)
        {
            return;
        }

        var currentPlayers = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count;
        // The right-hand number is roomSettings.maxPlayers when PlayerInfoKeeper.tutorial is true
        // and 1 otherwise; e.g. 3 users with maxPlayers 4 reads "3 / 4".
        var maxPlayers = PlayerInfoKeeper.tutorial == true ? Singleton<SettingsManager>.Instance.roomSettings.maxPlayers : 1;

        var text = string.Format("{0} / {1}", currentPlayers, maxPlayers);

        connectedPlayersText.text = text;
    }

    private void CreateLeaderboardText(Text leaderBoardText)
    {
        string text = string.Empty;

        foreach (var user in Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard)
        {
            // One line per user in list order, e.g. "#1 Name - 12".
            text += string.Format("#{0} {1} - {2}\n", user.position, user.UserName, user.points);    
        }

        leaderBoardText.text = text;
    }
}
