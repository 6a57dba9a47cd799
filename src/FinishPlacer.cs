/*
 * Moves finished players onto podium spots and turns on matching box objects, driven by
 * GameManager events subscribed in Start. OnGameStarted records each player's transform by user id
 * once the room is ready. OnSomeoneFinished places a single finisher by finishing position, and
 * OnFinish routes the local player through the same path. OnAllIsFinished walks the leaderboard,
 * disables movement, shows boxes, sets animator flags and moves recorded models to the place at
 * their leaderboard index; once it has run, Update repeats it every frame. BotEvent mode skips all
 * placement.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinishPlacer : MonoBehaviour {
    [SerializeField]
    private GameObject[] places;
    [SerializeField]
    private GameObject[] boxes;
    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map exists only at runtime despite the
    /// attribute.
    /// </summary>
    [SerializeField]
    private Dictionary<int, Transform> usersModels = new Dictionary<int, Transform>();
    [SerializeField]
    private List<Transform> models;

    private GameMode gameMod;
    private bool isFinished;

    private void Start() {
        GameManager.Instance.OnUserFinished += OnFinish;
        GameManager.Instance.OnRoomIsReady += OnGameStarted;
        GameManager.Instance.OnSomeoneFinished += OnSomeoneFinished;
        GameManager.Instance.OnAllUsersAreFinished += this.OnAllIsFinished;
        this.gameMod = SettingsManager.Instance.gameModeSettings.gameMod;
    }

    private void OnGameStarted() {
        var users = Camera.main.GetComponent<NetworkOperaionsHandler>().players;
        foreach (var user in users) {
            // The key check keeps a repeated room-ready event from adding a player twice.
            if (!usersModels.ContainsKey(user.Key)) {
                usersModels.Add(user.Key, user.Value.transform);
                this.models.Add(user.Value.transform);
            }
        }
    }

    private void OnAllIsFinished() {
        this.isFinished = true;

        if (this.gameMod == GameMode.BotEvent) {
            return;
        }

        var leaderboard = GameManager.Instance.usersHandler.usersLeaderBoard;
        for (int i = 0; i < leaderboard.Count; ++i) {
            PlayerInfo info = leaderboard[i];

            // Only finished players who are not disqualified get frozen, boxed and moved.
            if (info.IsFinished && !info.IsPlayerDisqualified) {
                if (info.GetComponent<Character>() != null) {
                    info.GetComponent<Character>().enabled = false;
                }

                // Leaderboard slots past the end of boxes get no box, so only the first
                // boxes.Length finishers are marked.
                if (i < this.boxes.Length) {
                    this.boxes[i].SetActive(true);
                }

                if (this.usersModels.ContainsKey(info.UserId)) {
                    var model = this.usersModels[info.UserId].Find("ModelView").GetChild(0);
                    var modelAnimator = model.GetComponent<Animator>();

                    // Position 1 gets the Victory flag; every other finisher gets Loose.
                    if (info.position == 1) {
                        modelAnimator.SetBool("Victory", true);
                    } else {
                        modelAnimator.SetBool("Loose", true);
                    }

                    // places is indexed by leaderboard slot, so it needs an entry for every slot a
                    // finished player can occupy.
                    this.usersModels[info.UserId].position = this.places[i].transform.position;
                }
            }
        }
    }

    private void Update() {
        // Re-running every frame keeps the models pinned to their spots once the game is over.
        if (this.isFinished && this.gameMod != GameMode.BotEvent) {
            OnAllIsFinished();
        }
    }

    private void OnSomeoneFinished(PlayerInfo info) {
        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
            return;
        }

        if (!info.IsPlayerDisqualified && info.IsFinished) {
            if (info.GetComponent<Character>() != null) {
                info.GetComponent<Character>().enabled = false;
            }

            // position is 1-based: position 2 uses boxes[1] and places[1]; the Length check skips
            // the box when the position exceeds the array.
            if (this.boxes.Length >= info.position) {
                this.boxes[info.position - 1].SetActive(true);
            }
            info.transform.position = this.places[info.position - 1].transform.position;
        }
    }

    private void OnFinish() {
        // The local finish event carries no player data, so the local Character's PlayerInfo is
        // fetched.
        var character = NetworkingBase.Instance.me.GetComponent<Character>();
        this.OnSomeoneFinished(character.info);
    }
}
