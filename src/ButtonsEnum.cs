/// <summary>
/// The on-screen buttons that MobileInputButton reports to MobileInputManager on press and release.
/// </summary>
public enum ButtonsEnum
{
    UpButton,
    DownButton,
    RightButton,
    LeftButton,
    AbilityButton,
    DefenceButton,
    SprintButton
}
