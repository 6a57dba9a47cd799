/*
 * Base for components beside a Character; an Awake override must call base.
 */
using UnityEngine;

public class CharacterComponentHandler : MonoBehaviour
{
    protected Character character;

    protected virtual void Awake()
    {
        character = GetComponent<Character>();
    }
}
