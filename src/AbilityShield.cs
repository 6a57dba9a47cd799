using UnityEngine;

/// <summary>
/// A shield around its owner for the shield config's time. Missiles of other players end on it;
/// the owner's own pass.
/// </summary>
public class AbilityShield : AbilityBehaviour
{
    float destinationTime;

    void Start()
    {
        transform.parent = behaviour.GetCurrent().transform;
        transform.localPosition = Vector3.zero;
        ApplySettings();
    }

    protected override void ApplySettings()
    {
        destinationTime = Time.time + Singleton<SettingsManager>.Instance.abilitySettings.shield.timer;
    }

    void FixedUpdate()
    {
        if (isMine && Time.time >= destinationTime)
        {
            Destroy();
            SendStop();
        }
    }

    /// <summary>
    /// True for the owner's id: the player root holds the ability view that holds the launcher.
    /// </summary>
    public bool CheckIgnoreByID(int playerId)
    {
        return behaviour.GetCurrent().transform.parent.parent.GetComponent<NetworkView>().id == playerId;
    }
}
