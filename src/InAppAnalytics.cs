/*
 * Reports booster and shop purchases to DevToDev as in-app purchases. Start subscribes only to a
 * BoosterManager and ShopManager found in the scene at that moment, so if either is missing, its
 * purchases are not reported.
 */
using DevToDev;
using UnityEngine;

public class InAppAnalytics : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	    if (FindObjectOfType<BoosterManager>() != null)
	    {
	        var boosterManager = FindObjectOfType<BoosterManager>();
	        boosterManager.OnBoosterPurchaseDone += OnBoosterBought;
	    }

        if (FindObjectOfType<ShopManager>() != null)
        {
            var shopManager = FindObjectOfType<ShopManager>();
            shopManager.OnItemBought += OnShopBuy;
        }
	}

    void OnBoosterBought(int amount, int price, string name)
    {
        Analytics.InAppPurchase(name, "Booster", amount, price, "Coins");
    }

    void OnShopBuy (int price, string name, string type)
    {
        // Coin purchases are recorded with currency "Currency", and all other items as paid in
        // "Coins".
        if (type != "Coins")
        {
            Analytics.InAppPurchase(name, type, 1, price, "Coins");
        }
        else
        {
            Analytics.InAppPurchase(name, type, 1, price, "Currency");
        }
    }
}
