using System.Collections;
using UnityEngine;

/// <summary>
/// A pick-up of the ability type its AbilitySpawnManager gave it. The local player who enters it
/// is charged with that type; the point takes a new type at once and shows again after respawnTime.
/// </summary>
public class AbilitySpawnPoint : BaseSpawnPoint
{
    public float respawnTime = 3;

    AbilityType currentType;
    AbilitySpawnManager manager;

    public void Init(AbilityType type, AbilitySpawnManager manager)
    {
        currentType = type;
        this.manager = manager;
    }

    protected override void OnMyCharEntered(Character myChar)
    {
        base.OnMyCharEntered(myChar);
        if (myChar.GetComponent<NetworkView>().isMine)
        {
            myChar.abilityHandler.Charge(currentType);
            CreateText(currentType.ToString());
        }
        // A special bot leaves the point as it is.
        if (!myChar.isSpecialBot)
        {
            manager.InitSpawnPoint(this, currentType);
            StartCoroutine(ShowAgain());
        }
    }

    IEnumerator ShowAgain()
    {
        yield return new WaitForSeconds(respawnTime);
        EnableObject();
    }
}
