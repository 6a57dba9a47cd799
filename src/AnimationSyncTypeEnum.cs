/// <summary>
/// Names three ways of syncing animation: disabled, discrete or continuous.
/// </summary>
public enum AnimationSyncTypeEnum
{
    Disabled,
    Discrete,
    Continuous
}
