/*
 * Implements Unity IAP's IStoreListener to sell five coin packs and two one-time unlocks.
 * InitializePurchasing registers the products and starts asynchronous initialization.
 * OnInitialized then stores the controller and extension provider in static fields, which
 * IsInitialized checks before any purchase or restore. The Buy* methods start purchases through
 * BuyProductID. ProcessPurchase receives completed purchases and records them in PlayerPrefs as a
 * coin balance or as RemoveAds/Unlock_all flags, and AdsCallingManager reads RemoveAds to suppress
 * ads.
 */
using System;

using UnityEngine.Purchasing;
using UnityEngine;



public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These IDs are passed to AddProduct and matched in ProcessPurchase. They must equal the
    /// product IDs configured in the store.
    /// </summary>
    public static string Add_200_coins = "gold200";
    public static string Add_500_coins = "gold500";
    public static string Add_1000_coins = "gold1k";
    public static string Add_2000_coins = "gold2k";
    public static string Add_5000_coins = "gold5k";
    public static string Remove_Ads = "remove_ads";
    public static string Unlock_all = "unlock_all";
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Static so that a store initialized by one instance is still seen by later instances. They
    /// are set only in OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static IAPManager IAPManagerInstance { get; set; }
    void Awake()
    {
        // Unlike the ad managers, each new instance replaces the previous one here; nothing is
        // destroyed.
        IAPManagerInstance = this;
    }
    void Start()
    {
        // Skips initialization when an earlier instance already received a controller, because the
        // fields are static.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {
        // Avoids a second UnityPurchasing.Initialize once the store is ready.
        if (IsInitialized())
        {
            return;
        }

        // Consumables can be bought repeatedly. Non-consumables are owned once and can be
        // restored. Initialization finishes asynchronously in OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(Add_200_coins, ProductType.Consumable);
        builder.AddProduct(Add_500_coins, ProductType.Consumable);
        builder.AddProduct(Add_1000_coins, ProductType.Consumable);
        builder.AddProduct(Add_2000_coins, ProductType.Consumable);
        builder.AddProduct(Add_5000_coins, ProductType.Consumable);

        builder.AddProduct(Unlock_all, ProductType.NonConsumable);
        builder.AddProduct(Remove_Ads, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        // Both objects are set together in OnInitialized, so they are either both null or both
        // set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void Buy200Coins()
    {
        BuyProductID(Add_200_coins);
    }
    public void Buy500Coins()
    {
        BuyProductID(Add_500_coins);
    }
    public void Buy1000Coins()
    {
        BuyProductID(Add_1000_coins);
    }
    public void Buy2000Coins()
    {
        BuyProductID(Add_2000_coins);
    }
    public void Buy5000Coins()
    {
        BuyProductID(Add_5000_coins);
    }
    public void BuyRemoveAds()
    {
        BuyProductID(Remove_Ads);
    }

    public void UNLOCK_Characters()
    {
        BuyProductID(Unlock_all);
    }
    /// <summary>
    /// Checks that the product exists and is purchasable before starting the purchase. The outcome
    /// arrives asynchronously in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on iOS and macOS. Restored transactions are delivered again
        // through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// After this call IsInitialized returns true and purchases can start.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Product IDs are compared ordinally. For coin packs, GetInt returns 0 when "Coins" is absent;
    /// for example, 350 coins plus the 500 pack stores 850. Complete is returned for every ID,
    /// including unrecognized ones, so the store treats each purchase as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, Add_200_coins, StringComparison.Ordinal))
        {
            int coins = PlayerPrefs.GetInt("Coins");
            coins += 200;
            PlayerPrefs.SetInt("Coins", coins);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Add_500_coins,
            StringComparison.Ordinal))
        {
            int coins = PlayerPrefs.GetInt("Coins");
            coins += 500;
            PlayerPrefs.SetInt("Coins", coins);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Add_1000_coins,
            StringComparison.Ordinal))
        {
            int coins = PlayerPrefs.GetInt("Coins");
            coins += 1000;
            PlayerPrefs.SetInt("Coins", coins);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Add_2000_coins,
            StringComparison.Ordinal))
        {
            int coins = PlayerPrefs.GetInt("Coins");
            coins += 2000;
            PlayerPrefs.SetInt("Coins", coins);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Add_5000_coins,
            StringComparison.Ordinal))
        {
            int coins = PlayerPrefs.GetInt("Coins");
            coins += 5000;
            PlayerPrefs.SetInt("Coins", coins);
        }

        else if (string.Equals(args.purchasedProduct.definition.id, Remove_Ads,
            StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("RemoveAds", 1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Unlock_all, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Unlock_all", 1);

        }

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific ID, not the product ID used in this class.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
