/*
 * Holds one ability behaviour per ability type for a networked character, keyed by the type's byte
 * value. It routes local use and remote start, action, stop and state events to the matching
 * entry. Launchers are created on demand from prefabs chosen by skin, and later charges of the
 * same type add ammo. Sync state is a dictionary from listener id to each ability's own data, and
 * abilities remove themselves through RemoveListener.
 */
using System.Collections.Generic;
using UnityEngine;


public class AbilityView : NetworkViewBehaviour, IAbilityListContainer
{
    public enum AbilityCollisionType
    {
        Obstacle,
        Character,
        Empty,
        Shield
    }

    public System.Action<AbilityType, AbilityCollisionType> onMyAbilityCollided;
    /// <summary>
    /// Each key equals that behaviour's ListenerID, which InitAbility sets to the ability type.
    /// </summary>
    readonly Dictionary<byte, AbilityBehaviour> abilities = new Dictionary<byte, AbilityBehaviour>();

    public void UseAbility(AbilityType type, int? useWithID = null)
    {
        if (abilities.ContainsKey((byte)type))
        {
            abilities[(byte)type].Use(useWithID);
        }
        else
        {
            GameLogger.WriteLog("Ability is not exist in abilities list.");
        }
    }

    public void  ChargeLauncher(AbilityType type)
    {
        AbilityBehaviour launcher;
        // The first charge of a type creates the launcher and sets its charge type. Any later
        // charge finds it already present and adds ammo instead.
        if (InitAbility(type, out launcher))
        {
            (launcher as AbilityLauncher).InitChargeType(type);
        }
        else
        {
            (abilities[(byte)type] as    AbilityLauncher).IncreaseAmmo();
        }
    }

    /// <summary>
    /// Blink orbs always use the blink launcher. Otherwise the skin id of the parent's model view
    /// selects a matching launcher prefab. The default launcher is used when there is no model, no
    /// ModelView or no match.
    /// </summary>
    GameObject  GetAbilityLauncher(bool isBlink)
    {
        var resources = Singleton<SettingsManager>.Instance.resources;
        if (isBlink)
        {
            return resources.blinkLauncher.gameObject;
        }

        var model = transform.parent.Find(GameTags.MODEL_VIEW);

        if (model != null)
        {
            var modelView = model.GetComponent<ModelView>();
            if (modelView != null)
            {
                foreach (var item in resources.launcherPrefab)
                {
                    if (item.skinId == modelView.currentId)
                    {
                        return item.launcher.gameObject;
                    }
                }
            }
        }
        return resources.defaultLauncher.gameObject;
    }

    bool InitAbility(AbilityType abilityType, out AbilityBehaviour abilityComponent)
    {
        abilityComponent = null;
        if (!abilities.ContainsKey((byte)abilityType))
        {
            bool isBlink = abilityType == AbilityType.BlinkOrb;
            // Spawned at this view's position and rotation and then parented to it, so the
            // launcher follows the character.
            GameObject launcherGO = Instantiate(GetAbilityLauncher(isBlink), transform.position, transform.rotation);
            abilityComponent = launcherGO.GetComponent<AbilityBehaviour>();
            abilityComponent.behaviour = this;

            // Identity, listener id and type are set before the entry is added, so routing by key
            // works from the first event.
            abilityComponent.SetIdentity(isMine);
            abilityComponent.ListenerID = (byte)abilityType;
            abilityComponent.abilityType = abilityType;
            launcherGO.transform.parent = transform;

            abilities.Add((byte)abilityComponent.ListenerID, abilityComponent);
            return true;
        }
        return false;
    }

    public void ReceiveStartEvent(AbilityType type, int? useWithID = null, object transformData = null)
    {
        // A start event can arrive before any local charge, so the launcher is created first to
        // give Use something to act on.
        if (!abilities.ContainsKey((byte)type))
        {
            ChargeLauncher(type);
        }
        UseAbility(type, useWithID);
        if (transformData != null)
        {
            if (abilities.ContainsKey((byte)type))
            {
                abilities[(byte)type].ReceiveData(transformData);
            }
            else
            {
                GameLogger.WriteLog("Ability " + (byte)type + " not found.");
            }
        }
    }

    public void  ReceiveActionEvent(AbilityType type, Dictionary<byte, object> parameters)
    {
        if (abilities.ContainsKey((byte)type))
        {
            abilities[(byte)type].ReceiveAction(parameters);
        }
    }

    public void ReceiveStopEvent(AbilityType type, Dictionary<byte, object> parameters)
    {
        if (abilities.ContainsKey((byte)type))
        {
            abilities[(byte)type].ReceiveStop(parameters);
        }
    }

    public override object GetData()
    {
        Dictionary<byte, object> result = new Dictionary<byte, object>();
        foreach (var ability in abilities)
        {
            result.Add((byte)ability.Value.ListenerID, ability.Value.GetData());
        }

        return result;
    }

    public override void ReceiveData(object data)
    {
        // Entries whose key has no local ability are skipped.
        var abilitiesDictionary = data as Dictionary<byte, object>;
        foreach (var abilityData in abilitiesDictionary)
        {
            if (abilities.ContainsKey(abilityData.Key))
            {
                abilities[abilityData.Key].ReceiveData(abilityData.Value);
            }
        }
    }

    /// <summary>
    /// Sums ammo over launcher entries only. Other behaviours add nothing.
    /// </summary>
    public int GetCurrentAbilitiesCount
    {
        get
        {
            int currentAmmo = 0;
            foreach (var ability in abilities)
            {
                if (ability.Value is AbilityLauncher)
                {
                    currentAmmo += (ability.Value as AbilityLauncher).GetCurrentAmmo;
                }
            }
            return currentAmmo;
        }
    }

    public bool IsHeld(AbilityType type)
    {
        AbilityBehaviour ability;
        // BlinkOrb counts as held whenever its launcher exists, even at zero ammo.
        return abilities.TryGetValue((byte)type, out ability) && ((ability as AbilityLauncher).GetCurrentAmmo > 0 || type == AbilityType.BlinkOrb);
    }

    public void RemoveListener(AbilityBehaviour ability)
    {
        abilities.Remove((byte)ability.ListenerID);
    }

    public void Clear()
    {
        // Keys are copied first, so the loop is not disturbed if a Destroy call removes entries
        // through RemoveListener.
        List<byte> keysList = new List<byte>(abilities.Keys);
        foreach (var key in keysList)
        {
            abilities[key].Destroy();
        }
    }

    public GameObject GetCurrent()
    {
        return gameObject;
    }
}
