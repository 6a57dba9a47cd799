using UnityEngine;

/// <summary>
/// On a character's collider: a special bot, which has no client of its own, takes a lightning
/// strike on the caster's client.
/// </summary>
public class SpecialCollisionTrigger : MonoBehaviour
{
    public void RecieveRayCast(bool isMine)
    {
        var character = GetComponent<Character>();
        if (isMine && character.isSpecialBot)
        {
            character.ReceiveExplosion(Vector3.zero, 0);
        }
    }
}
