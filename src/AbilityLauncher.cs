using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the ammo of one ability type and launches its missiles from the prefab of that type.
/// Each missile gets its own ListenerID, by which the network events and data reach it. A launcher
/// without ammo leaves its AbilityView once its last missile has ended.
/// </summary>
public class AbilityLauncher : AbilityBehaviour, IAbilityListContainer
{
    /// <summary>
    /// The distance moved in the last physics step.
    /// </summary>
    public Vector3 velocity;
    public AbilityBehaviour[] missilePrefabs;

    protected Dictionary<int, AbilityBehaviour> listeners = new Dictionary<int, AbilityBehaviour>();
    protected int ammoCount;

    static int lastListenerID;
    Vector3 lastPosition;

    public int GetCurrentAmmo
    {
        get { return ammoCount; }
    }

    void Awake()
    {
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        velocity = transform.position - lastPosition;
        lastPosition = transform.position;
    }

    public void InitChargeType(AbilityType type)
    {
        abilityType = type;
        ammoCount = ConfigAmmo();
    }

    public void IncreaseAmmo()
    {
        ammoCount += ConfigAmmo();
    }

    int ConfigAmmo()
    {
        var settings = Singleton<SettingsManager>.Instance.abilitySettings;
        switch (abilityType)
        {
            case AbilityType.Rocket:
                return settings.rocket.ammo;
            case AbilityType.BlinkOrb:
                return settings.blinkOrb.ammo;
            case AbilityType.Bomb:
                return settings.bomb.ammo;
        }
        // The lightning and shield configs have no ammo: one use per charge.
        return 1;
    }

    /// <summary>
    /// The owner spends a charge and announces the missile; a remote copy is made with the owner's id.
    /// </summary>
    public override void Use(int? useWithID)
    {
        if (isMine && ammoCount <= 0)
        {
            return;
        }
        var missile = Instantiate(Array.Find(missilePrefabs, prefab => prefab.abilityType == abilityType), transform.position, transform.rotation);
        missile.behaviour = this;
        missile.SetIdentity(isMine);
        missile.abilityType = abilityType;
        missile.ListenerID = useWithID ?? (byte)++lastListenerID;
        listeners[missile.ListenerID] = missile;

        if (isMine)
        {
            ammoCount--;
            Singleton<NetworkingBase>.Instance.SendAbilityStart(abilityType, (byte)missile.ListenerID, GetData());
        }
    }

    public override void ReceiveAction(Dictionary<byte, object> parameters)
    {
        var missile = GetListener(parameters);
        if (missile != null)
        {
            missile.ReceiveAction(parameters);
        }
    }

    public override void ReceiveStop(Dictionary<byte, object> parameters)
    {
        var missile = GetListener(parameters);
        if (missile != null)
        {
            missile.ReceiveStop(parameters);
        }
    }

    AbilityBehaviour GetListener(Dictionary<byte, object> parameters)
    {
        AbilityBehaviour missile;
        listeners.TryGetValue(Convert.ToInt32(parameters[NetParam.LISTENER_ID]), out missile);
        return missile;
    }

    /// <summary>
    /// The data of each live missile, keyed by its ListenerID.
    /// </summary>
    public override object GetData()
    {
        var data = new Dictionary<byte, object>();
        foreach (var pair in listeners)
        {
            data.Add((byte)pair.Key, pair.Value.GetData());
        }
        return data;
    }

    public override void ReceiveData(object data)
    {
        foreach (var pair in (Dictionary<byte, object>)data)
        {
            AbilityBehaviour missile;
            if (listeners.TryGetValue(pair.Key, out missile))
            {
                missile.ReceiveData(pair.Value);
            }
        }
    }

    public override void Destroy()
    {
        foreach (var missile in new List<AbilityBehaviour>(listeners.Values))
        {
            missile.Destroy();
        }
        base.Destroy();
    }

    protected virtual void RemoveLauncherFromUsersList()
    {
        behaviour.RemoveListener(this);
        Destroy(gameObject);
    }

    public GameObject GetCurrent()
    {
        return gameObject;
    }

    public void RemoveListener(AbilityBehaviour ability)
    {
        listeners.Remove(ability.ListenerID);
        if (ammoCount == 0 && listeners.Count == 0)
        {
            RemoveLauncherFromUsersList();
        }
    }
}
