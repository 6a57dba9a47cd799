using UnityEngine;

public class Character : MonoBehaviour
{
    public bool isSpecialBot;
    public int gravityDirection = 1;
    public PlayerInfo info;
    public AbilityHandler abilityHandler;
    public CharacterSettings config;
    public int currentMana;
    public float currentStamina;
    public int currentDistance;

    void Awake()
    {
        info = GetComponent<PlayerInfo>();
        abilityHandler = GetComponentsInChildren<AbilityHandler>(true)[0];
        config = Singleton<SettingsManager>.Instance.characterSettings;
    }

    public void ReceiveExplosion(Vector3 direction, float force)
    {
        knockedOutUntil = Time.time + config.knockedOutTimeInSeconds;
        explosionVelocity = direction * force;
    }

    public void BoostCharacter()
    {
        boostedUntil = Time.time + config.boostTime;
    }

    /// <summary>
    /// Left by ability hits and boosts for the movement to read.
    /// </summary>
    public float knockedOutUntil;
    public Vector3 explosionVelocity;
    public float boostedUntil;
}
