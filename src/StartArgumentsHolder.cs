using System;

/// <summary>
/// Reads the start arguments: a headless bot client is started with -bot.
/// </summary>
public static class StartArgumentsHolder
{
    public static bool isBot
    {
        get { return Array.IndexOf(Environment.GetCommandLineArgs(), "-bot") >= 0; }
    }
}
