/// <summary>
/// Game mode kinds: a multiplayer race or a bot event.
/// </summary>
public enum GameMode
{
    Multiplayer,
    BotEvent
}
