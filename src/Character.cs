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

    public void ReceiveExplosion(Vector3 direction, float force)
    {
    }

    public void BoostCharacter()
    {
    }
}
