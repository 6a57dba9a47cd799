/*
 * Owner of missiles: gives its object and drops a missile when it ends.
 */
using UnityEngine;

public interface IAbilityListContainer
{
    GameObject GetCurrent();
    void RemoveListener(AbilityBehaviour ability);
}
