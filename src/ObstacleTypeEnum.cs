/// <summary>
/// Obstacle kinds; each Obstacle passes its own to onCharacterHit.
/// </summary>
public enum ObstacleTypeEnum
{
    Spikes,
    Saw,
    Fall
}
