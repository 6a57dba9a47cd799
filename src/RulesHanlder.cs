/*
 * Applies match rules about disqualification and leaving players. Start waits until GameManager
 * has a users handler, then caches the camera and listens for player removal, sending a finish
 * event when one leaderboard entry remains. DisqualifyPlayer marks an unfinished player, then
 * checks whether everyone is out and whether the local player is the only one left in. Either case
 * can end the game through InstantFinishGame, which sends the finish event and runs the local
 * finish handling. OnSegmentStartCountdown clears every disqualification and turns spectator mode
 * off.
 */
using System.Collections;
using UnityEngine;

public class RulesHanlder : MonoBehaviour {
    private SingleCamera mainCamera;

    private IEnumerator Start() {
        // Polls each frame because usersHandler may be assigned after this Start begins;
        // subscribing earlier would dereference null.
        while (GameManager.Instance.usersHandler == null) {
            yield return null;
        }

        this.mainCamera = Camera.main.GetComponent<SingleCamera>();
        GameManager.Instance.usersHandler.OnPlayerRemoved += OnPlayerRemoved;
    }

    private void OnPlayerRemoved(PlayerInfo info) {
        // Removals before the game starts, or after the local player has finished, are ignored.
        if (GameManager.Instance.gameState == GameManager.GameState.WaitingForPlayers) {
            return;
        }

        if (GameManager.Instance.gameState == GameManager.GameState.UserFinished) {
            return;
        }

        if (GameManager.Instance.usersHandler.usersLeaderBoard.Count == 1) {
            NetworkingBase.Instance.SendFinishEvent();
        }
    }

    public void OnSegmentStartCountdown() {
        foreach (var player in GameManager.Instance.usersHandler.usersLeaderBoard) {
            player.IsPlayerDisqualified = false;
        }

        this.mainCamera.SpectatorModeOff();
    }

    public void DisqualifyPlayer(int playerId) {
        var player = GameManager.Instance.usersHandler.usersLeaderBoard.Find(x => x.UserId == playerId);

        if (player == null) {
            return;
        }

        // Unknown ids are ignored, and finished players keep their result.
        if (player.IsFinished) {
            return;
        }

        player.IsPlayerDisqualified = true;

        this.CheckAllDisqualified();
        this.TryToFinishIfSolo();
    }

    private void CheckAllDisqualified() {
        if (NetworkingBase.Instance == null) {
            return;
        }

        if (NetworkingBase.Instance.me == null) {
            return;
        }

        var allDisqualified = true;
        var leaderboard = GameManager.Instance.usersHandler.usersLeaderBoard;
        
        foreach (var item in leaderboard) {
            // AND over every entry; an empty leaderboard leaves the result true.
            allDisqualified &= item.IsPlayerDisqualified;
        }

        var canUserFinish = false;
        // Without a segment handler the game can always finish; with one, the segment decides, and
        // if it refuses, a checkpoint event is sent instead.
        if (GameManager.Instance.segmentHandler != null) {
            canUserFinish = GameManager.Instance.segmentHandler.CanUserFinish();
        }
        else {
            canUserFinish = true;
        }

        if (allDisqualified && canUserFinish) {
            InstantFinishGame();
        }

        if (allDisqualified && !canUserFinish) {
            NetworkingBase.Instance.SendCheckPointEvent();
        }
    }

    private void TryToFinishIfSolo() {
        var character = NetworkingBase.Instance.me.GetComponent<Character>();
        bool isMyDisqualified = character.info.IsPlayerDisqualified;
        bool isLastStanding = true;

        var leaderboard = GameManager.Instance.usersHandler.usersLeaderBoard;
        foreach (var user in leaderboard) {
            if (user.UserId != NetworkingBase.Instance.me.id) {
                // Every player except the local one must be disqualified: with three players, two
                // of them disqualified and the local one not, the local player becomes position 1.
                isLastStanding &= user.IsPlayerDisqualified;
            }
        }

        if (isLastStanding && !isMyDisqualified) {
            var me = leaderboard.Find(player => player.UserId == NetworkingBase.Instance.me.id);
            // The winning position and finished flag go on the leaderboard entry before the finish
            // is sent.
            me.position = 1;
            me.IsFinished = true;

            this.InstantFinishGame();
        }
    }

    private void InstantFinishGame() {
        NetworkingBase.Instance.SendFinishEvent();
        GameManager.Instance.HandleUserFinished();
    }
}
