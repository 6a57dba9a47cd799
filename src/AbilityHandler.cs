using System;
using UnityEngine;

public class AbilityHandler : MonoBehaviour
{
    public bool isSpecialBot;
    public Action<AbilityType> onMissileRecieved;
}
