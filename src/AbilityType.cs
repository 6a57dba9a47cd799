public enum AbilityType : byte
{
    None,
    Rocket,
    BlinkOrb,
    Bomb,
    Lightning,
    Tornado,
    Hook,
    Teleport,
    Shield
}
