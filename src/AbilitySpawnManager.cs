/*
 * Gives each child spawn point an ability type while balancing how often each type is handed out.
 * Slots 1 to 5 of a weight array start with random values. Each assignment picks the lowest weight
 * and then raises it, so types handed out recently are less likely to be picked next.
 */
using UnityEngine;
using System.Collections.Generic;


public class AbilitySpawnManager : MonoBehaviour {

    int[] abilitySpawnFrequency;

    List<AbilitySpawnPoint> spawnPoints = new List<AbilitySpawnPoint>();

    void Start()
    {
        foreach (Transform child in transform)
        {
            AbilitySpawnPoint spawnPointComponent = child.GetComponent<AbilitySpawnPoint>();
            if (spawnPointComponent != null)
            {
                spawnPoints.Add(spawnPointComponent);
            }
        }

        abilitySpawnFrequency = new int[6];
        RandomiszeFrequencyList();
        InitAbilitySpawnPoints();
    }

    void RandomiszeFrequencyList()
    {
        // Starts at 1 so slot 0, AbilityType.None, stays 0. Random.Range with ints excludes the
        // maximum, giving values 0 to 9.
        for (int i = 1; i < abilitySpawnFrequency.Length; i++)
        {
            abilitySpawnFrequency[i] = Random.Range(0, 10);
        }
    }

    public void InitSpawnPoint(AbilitySpawnPoint spawnPoint, AbilityType predicate = AbilityType.None)
    {
        int randomIndex = (int)predicate;
        // Repeats until the pick differs from the excluded type. With None excluded, one pass is
        // enough, since the minimum search skips slot 0. E.g. weights 3,7,2,9,5 for slots 1 to 5
        // pick slot 3, which then gains 1 to 9.
        while (randomIndex == (int)predicate)
        {
            randomIndex = GetMinFrequencyIndex();
            abilitySpawnFrequency[randomIndex] += Random.Range(1, 10);
        }

        spawnPoint.Init((AbilityType)randomIndex, this);
    }

    void InitAbilitySpawnPoints()
    {
        foreach (AbilitySpawnPoint spawnPoint in spawnPoints)
        {
            InitSpawnPoint(spawnPoint, AbilityType.None);
        }
    }

    int GetMinFrequencyIndex()
    {
        int minValue = abilitySpawnFrequency[1];
        int minIndex = 1;    // NOT INCLUDE THE 'AbilityType.None'
        for (int i = 1; i < abilitySpawnFrequency.Length; i++)
        {
            // Strict less-than keeps the lowest index on ties.
            if (abilitySpawnFrequency[i] < minValue)
            {
                minValue = abilitySpawnFrequency[i];
                minIndex = i;
            }
        }

        return minIndex;
    }
}
