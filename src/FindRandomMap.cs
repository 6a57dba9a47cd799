/*
 * Sends a room search with the configured map pool, then fills the shared room settings from the
 * reply and loads a scene. OnButtonPressed subscribes the reply handler before sending, and
 * OnDestroy unsubscribes it. The handler takes one of three paths: the special event's map in
 * BotEvent mode, a random map from the pool when the reply holds no room fields, or the returned
 * room's map, id and player cap. Every path sets the init type to JoinRandomRoom.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class FindRandomMap : MonoBehaviour {
    public void OnButtonPressed() {
        // Removing before adding keeps repeated presses from registering the handler twice, so one
        // reply triggers one scene load.
        NetworkingBase.Instance.OnFindRoomResponse -= OnFindRoomResponse;
        NetworkingBase.Instance.OnFindRoomResponse += OnFindRoomResponse;
        NetworkingBase.Instance.SendFindRoom(SettingsManager.Instance.roomSettings.mapsPool);
    }

    private void OnDestroy() {
        // The singleton may already be gone during teardown, hence the check before unsubscribing.
        if (NetworkingBase.Instance != null) {
            NetworkingBase.Instance.OnFindRoomResponse -= OnFindRoomResponse;
        }
    }

    private void OnFindRoomResponse(Dictionary<byte, object> rawData) {
        Dictionary<byte, object> fields = rawData[(byte)NetworkBase.ParameterCode.room] as Dictionary<byte, object>;

        // BotEvent mode ignores the reply's room data and loads the event's own map.
        if (SettingsManager.Instance.gameModeSettings.gameMod == GameMode.BotEvent) {
            string scene = SettingsManager.Instance.gameModeSettings.CurrentSpecialEventInfo.mapName;
            SettingsManager.Instance.roomSettings.mapName = scene;
            SettingsManager.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.JoinRandomRoom;

            SceneLoader.LoadScene(scene);
            return;
        }

        if (fields.Count == 0) {
            // Random.Range with int arguments excludes the maximum, so a pool of 3 maps yields
            // index 0, 1 or 2.
            string randomScene = SettingsManager.Instance.roomSettings.mapsPool[UnityEngine.Random.Range(0, SettingsManager.Instance.roomSettings.mapsPool.Count)];
            SettingsManager.Instance.roomSettings.mapName = randomScene;
            SettingsManager.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.JoinRandomRoom;

            SceneLoader.LoadScene(randomScene);
        } else {
            string mapName = fields[(byte)NetworkBase.ParameterCode.mapName] as string;
            // Convert.ToInt32 accepts whichever numeric type the reply dictionary holds for these
            // fields.
            int roomId = Convert.ToInt32(fields[(byte)NetworkBase.ParameterCode.roomId]);
            int maxPlayers = Convert.ToInt32(fields[(byte)NetworkBase.ParameterCode.maxPlayers]);

            SettingsManager.Instance.roomSettings.mapName = mapName;
            SettingsManager.Instance.roomSettings.maxPlayers = maxPlayers;
            SettingsManager.Instance.roomSettings.roomId = roomId;
            SettingsManager.Instance.roomSettings.initType = RoomSettings.RoomInitializationType.JoinRandomRoom;

            SceneManager.LoadScene(mapName);
        }
    }
}
