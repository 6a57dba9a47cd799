using UnityEngine;

public class AbilitySpawnPoint : BaseSpawnPoint
{
    public void Init(AbilityType type, AbilitySpawnManager manager)
    {
    }
}
