using System;
using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    public Action<int, int, string> OnBoosterPurchaseDone;
}
