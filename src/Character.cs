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
    }

    public void BoostCharacter()
    {
    }
}
