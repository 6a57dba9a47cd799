using System;
using UnityEngine;

/// <summary>
/// The player's abilities beside the AbilityView: charges the picked-up ones, shows the next one,
/// and uses the ability and the ultimate (a shield paid with mana) from the local player's input.
/// </summary>
public class AbilityHandler : MonoBehaviour
{
    public bool isSpecialBot;
    public Action<AbilityType> onMissileRecieved;

    AbilityView view;
    Character character;
    AbilityType nextAbility;

    void Start()
    {
        view = GetComponent<AbilityView>();
        character = transform.parent.GetComponent<Character>();
    }

    void FixedUpdate()
    {
        if (!view.isMine)
        {
            return;
        }
        if (!view.IsHeld(nextAbility))
        {
            // The ability used is spent: the next use takes one that is still held.
            foreach (AbilityType type in Enum.GetValues(typeof(AbilityType)))
            {
                if (view.IsHeld(type))
                {
                    SetNextAbility(type);
                    break;
                }
            }
        }
        if (InputController.current.IsUseAbility)
        {
            view.UseAbility(nextAbility);
        }
        if (InputController.current.IsUseUltimativeAbility)
        {
            UseUltimativeAbility();
        }
    }

    /// <summary>
    /// A picked-up ability is charged while the player holds fewer than maxAbilities, and becomes
    /// the next one used.
    /// </summary>
    public void Charge(AbilityType type)
    {
        if (view.GetCurrentAbilitiesCount >= character.config.maxAbilities)
        {
            return;
        }
        view.ChargeLauncher(type);
        SetNextAbility(type);
    }

    void SetNextAbility(AbilityType type)
    {
        nextAbility = type;
        foreach (var icon in transform.parent.GetComponentsInChildren<NextAbilityView>(true))
        {
            icon.SetNextAbility(type);
        }
    }

    void UseUltimativeAbility()
    {
        int manaCost = Singleton<SettingsManager>.Instance.abilitySettings.shield.manaCost;
        if (character.currentMana < manaCost)
        {
            return;
        }
        character.currentMana -= manaCost;

        // A launcher of its own for each use, outside the view's list; it goes when its shield ends.
        var launcher = Instantiate(Singleton<SettingsManager>.Instance.resources.ultimateLauncher, transform.position, transform.rotation);
        launcher.transform.parent = transform;
        launcher.behaviour = view;
        launcher.SetIdentity(true);
        launcher.InitChargeType(AbilityType.Shield);
        launcher.Use(null);
    }
}
