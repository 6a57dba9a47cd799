/// <summary>
/// Two server kinds to choose from, development and production.
/// </summary>
public enum ServerType
{
    Dev,
    Prod
}
