/// <summary>
/// Keys in ability parameter dictionaries; AbilityLauncher finds its missile by LISTENER_ID.
/// </summary>
public static class NetParam
{
    public const byte PARAM_1 = 1;
    public const byte ACTION_EVENT_TYPE = 2;
    public const byte LISTENER_ID = 3;
}
