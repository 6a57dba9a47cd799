/*
 * A trigger point that plays a sound and hides itself when a Player-tagged object with a Character
 * component enters its box collider. It can be shown again through EnableObject. Start caches the
 * collider, the sprite and each child except one named "Sound", so hiding the point leaves the
 * sound child active and able to play. Subclasses hook in through the virtual methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseSpawnPoint : MonoBehaviour
{
    private SpriteRenderer sprite;        // Спрайт точки

    private BoxCollider trigger;

    private List<GameObject> childs = new List<GameObject>();       // Дочерние объекты точки

    protected void Start()
    {
        trigger = GetComponent<BoxCollider>();

        sprite = transform.GetComponent<SpriteRenderer>();

        foreach (Transform child in transform)
        {
            if ((child != null) && (child.name != "Sound"))
            {
                childs.Add(child.gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var otherGameObject = other.gameObject;

        if (otherGameObject.CompareTag("Player"))
        {
            Character character = otherGameObject.GetComponent<Character>();

            if (character)
            {
                OnMyCharEntered(character);
            }
        }
    }

    protected virtual void OnMyCharEntered(Character myChar)
    {
        SoundController audioSrc = transform.Find("Sound").GetComponent<SoundController>();
        audioSrc.Play(false);

        // Special bots trigger the sound but leave the point visible and active.
        if (!myChar.isSpecialBot)
        {
            DisableObject();
        }
    }

    protected virtual void DisableObject()
    {
        trigger.enabled = false;
        if (sprite != null)
        {
            sprite.enabled = false;
        }

        foreach (GameObject child in childs)
        {
            child.SetActive(false);
        }
    }

    public virtual void EnableObject()
    {
        trigger.enabled = true;
        if (sprite != null)
        {
            sprite.enabled = true;
        }

        foreach (GameObject child in childs)
        {
            child.SetActive(true);
        }
    }

    protected virtual void CreateText(string text)
    {
        GameObject temp = Instantiate(Resources.Load("ChargeText"), transform.position, Quaternion.identity) as GameObject;
        // Concatenating with string.Empty turns a null text into an empty label; the spawned
        // ChargeText object is destroyed after two seconds.
        temp.transform.GetChild(0).GetComponent<TextMesh>().text = string.Empty + text;
        Destroy(temp, 2f);
    }
}
