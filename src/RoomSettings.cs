/*
 * Room and match parameters held in SettingsManager.roomSettings. JoinRoom sends roomId, mapName
 * and maxPlayers from it at call time. SegmentHandler waits preSegmentStartTimeoutSeconds before a
 * new segment becomes active.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoomSettings
{
    public enum RoomInitializationType
    {
        JoinRandomRoom,
        CreateRoom
    }

    public RoomInitializationType initType;
    public List<string> mapsPool = new List<string>();
    public string mapName;
    public int maxPlayers;
    public int roomId;
    public int rushTimeSeconds;
    public bool isAllwaysActive;
    public int preGameTimeoutSeconds;
    public int preSegmentStartTimeoutSeconds;
    public int finalCountdownSeconds;
    public bool isStartGameTimeoutEnabled;
    public bool playDebugMode;
    public List<int> coinsRewards = new List<int>();
    public List<int> scoreRewards = new List<int>();
}
