/*
 * Adds no members; its behaviour comes from AbilityLauncher and IAbilityListContainer.
 */
using UnityEngine;

public class UltimativeAbilityLauncher : AbilityLauncher, IAbilityListContainer
{
    
}
