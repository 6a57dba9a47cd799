/*
 * Serializable pair of a map name and an opponent avatar id.
 */
using System;

[Serializable]
public class SpecialEventInfo
{
    public string mapName;
    public int opponentAvatarId;
}
