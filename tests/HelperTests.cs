/*
 * Checks two helpers. Vectors and quaternions become float arrays for the byte-keyed network data
 * and can be read back. GameLogger writes to the console only while enableLogs is set.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests : GameTest
{
    [Fact]
    public void DataHelperTurnsVectorsAndQuaternionsIntoArraysAndBack()
    {
        // Boxed as object, as they are stored in parameter dictionaries.
        object position = new Vector3(1, -2, 3.5f).ToArray();
        object rotation = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f).ToArray();

        Assert.Equal(new[] { 1f, -2f, 3.5f }, (float[])position);
        Assert.Equal(new Vector3(1, -2, 3.5f), position.ToVector3());
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.9f }, rotation.ToQuaternion().ToArray());
    }

    [Fact]
    public void GameLoggerWritesOnlyWhenEnabled()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            GameLogger.enableLogs = false;
            GameLogger.WriteLog("hidden");
            GameLogger.enableLogs = true;
            GameLogger.WriteLog("shown");
        }
        finally
        {
            GameLogger.enableLogs = false;
            Console.SetOut(console);
        }

        Assert.DoesNotContain("hidden", output.ToString());
        Assert.Contains("shown", output.ToString());
    }
}
