/// <summary>
/// Unity tag names, each of which must match a project tag exactly; CheckPointController compares
/// PLAYER with the collider's tag.
/// </summary>
public static class GameTags
{
    public const string PLAYER = "Player";
    public const string SHIELD = "Shield";
    public const string SOUND = "Sound";
    public const string MODEL_VIEW = "ModelView";
    public const string MODEL = "Model";
    public const string TRAIL = "Trail";
    public const string TRANSPARENT = "Transparent";
    public const string START = "Start";
}
