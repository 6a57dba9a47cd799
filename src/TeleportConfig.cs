/*
 * Serializable X and Y offsets for teleport, stored as floats.
 */
using System;

[Serializable]
public class TeleportConfig
{
    public float XOffset;
    public float YOffset;
}
