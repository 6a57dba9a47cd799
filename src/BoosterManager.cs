using System;
using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    public Action<int, int, string> OnBoosterPurchaseDone;

    /// <summary>
    /// Tells the scene's booster manager, if there is one, that a booster was bought.
    /// </summary>
    public static void PurchaseDone(int amount, int price, string name)
    {
        var manager = FindObjectOfType<BoosterManager>();
        if (manager != null && manager.OnBoosterPurchaseDone != null)
        {
            manager.OnBoosterPurchaseDone(amount, price, name);
        }
    }
}
