using System.Collections.Generic;
using UnityEngine;

public class AbilityLauncher : AbilityBehaviour, IAbilityListContainer
{
    public Vector3 velocity;

    protected Dictionary<int, AbilityBehaviour> listeners = new Dictionary<int, AbilityBehaviour>();
    protected int ammoCount;

    public int GetCurrentAmmo
    {
        get { return ammoCount; }
    }

    public void InitChargeType(AbilityType type)
    {
    }

    public void IncreaseAmmo()
    {
    }

    protected virtual void RemoveLauncherFromUsersList()
    {
    }

    public GameObject GetCurrent()
    {
        return gameObject;
    }

    public void RemoveListener(AbilityBehaviour ability)
    {
    }
}
