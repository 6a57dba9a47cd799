/// <summary>
/// The abilities that can run. AbilitySpawnManager spawns the values 1 to 5; None is no ability.
/// </summary>
public enum AbilityType : byte
{
    None,
    Rocket,
    BlinkOrb,
    Bomb,
    Lightning,
    Shield
}
