/// <summary>
/// Swipe directions. The tutorial steps use the four values other than None.
/// </summary>
public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right
}
