/*
 * Persistent singleton that registers the refill products from SettingsManager with Unity IAP,
 * starts purchases and forwards completed ones to the game server. Start waits until the refills
 * dictionary is filled, then initializes once. OnInitialized stores the controller and extension
 * provider in static fields and copies each product's localized price back into its RefillProduct.
 * BuyProduct and RestorePurchases act only after both static fields are set. ProcessPurchase sends
 * known products and their coin amounts to NetworkingBase.BeginPurchase and reports every purchase
 * to the store as complete.
 */
using UnityEngine.Events;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections;
using System;

public class IAPManager : Singleton<IAPManager>, IStoreListener {
    /// <summary>
    /// Static, so the store connection outlives this instance; Start skips initialization when it
    /// is already set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator Start() {
        while (SettingsManager.Instance.products.refills.Count == 0) {
            // SettingsManager не успевает инициализировать продукты, ждем ...
            yield return null;
        }

        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        // Prevents a second UnityPurchasing.Initialize after a successful one.
        if (IsInitialized()) {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (KeyValuePair<string, RefillProduct> pair in SettingsManager.Instance.products.refills) {
            // Each refill key serves as both the generic product id and the Google Play id, and
            // every product is registered as consumable.
            builder.AddProduct(pair.Key, ProductType.Consumable, new IDs { { pair.Key, GooglePlay.Name } });
        }
        
        // Initialization is asynchronous; the result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProduct(string productId) {
        // Any exception is logged here instead of reaching the caller.
        try {
            if (IsInitialized()) {
                // WithID returns null for an unknown id, which leads to the failure log below.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                } else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        } catch (Exception e) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
 
        // Restoring runs only on iPhone and macOS players through the Apple extension; other
        // platforms log and return.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's bool reports whether the restore request succeeded, not whether any
            // purchases were found.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: Completed!");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        foreach (KeyValuePair<string, RefillProduct> kv in SettingsManager.Instance.products.refills) {
            // Each refill gets the store's localized price string, for example a formatted
            // currency amount.
            kv.Value.localizedPrice = controller.products.WithID(kv.Key).metadata.localizedPriceString;
        }
    }
    
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // Products missing from the refill table are still marked complete, but nothing is sent to
        // the server.
        if (SettingsManager.Instance.products.refills.ContainsKey(args.purchasedProduct.definition.id)) {
            var productId = args.purchasedProduct.definition.id;
            var coins = SettingsManager.Instance.products.refills[args.purchasedProduct.definition.id].coins;

            NetworkingBase.Instance.BeginPurchase(NetworkBase.Serialization.PurchaseType.Consumable, productId, coins);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

	/// <summary>
	/// Logs the store-specific id rather than the generic product id.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
