/*
 * The chosen game mode, plus the special event info set at runtime.
 */
using System;

[Serializable]
public class GameModeSettings
{
    public GameMode gameMod;

    public SpecialEventInfo CurrentSpecialEventInfo { get; set; }
}
