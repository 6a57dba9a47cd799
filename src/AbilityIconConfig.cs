/*
 * Pairs an ability type with its icon sprite, editable in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityIconConfig
{
    public AbilityType abilityType;
    public Sprite abilityIcon;
}
