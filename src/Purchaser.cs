/*
 * Sets up Unity IAP with one non-consumable no-ads product, starts purchases and Apple restores,
 * and handles the store callbacks. The controller and extension provider are static, so a single
 * initialization serves every instance. BuyNoAds and RestorePurchases only log and return until
 * OnInitialized has stored both. A processed no-ads purchase saves the flag, hides the banner and
 * refreshes the HUD.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Store-independent product id. The two ids below are the store-specific ids mapped to it at
    /// initialization.
    /// </summary>
    public static string noAds = "no_ads";
    public static string noAdsIOS = "com.peldeza.idlepinter3d.no_ads";
    public static string noAdsAndroid = "com.peldeza.idlepinter3d.no_ads";

    /// <summary>
    /// Set only by OnInitialized; stays null if initialization fails.
    /// </summary>
    private static IStoreController m_StoreController;    
    private static IExtensionProvider m_StoreExtensionProvider;

    void Start()
    {
        // Skips a second initialization when another instance already holds a controller.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
	
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Registers the product under its generic id, with the App Store and Google Play ids
        // listed separately.
        builder.AddProduct(noAds, ProductType.NonConsumable, new IDs{
            { noAdsIOS, AppleAppStore.Name },
            { noAdsAndroid, GooglePlay.Name },
        });

        // Completes asynchronously; the result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyNoAds()
    {
        BuyProductID(noAds);
    }


    /// <summary>
    /// Looks the product up by generic id. A missing product, an unavailable product or a store
    /// that is not ready only produces a log message.
    /// </summary>
    void BuyProductID(string productId)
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
		
        // Restoring is attempted only on iOS and macOS players; the callback's result is just
        // logged.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
			
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }    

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
    /// The no-ads id is matched with an ordinal compare. Complete is returned for unrecognised
    /// products too.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, noAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            UserProgress.Instance.SetNoAds(true);
            AdsManager.Instance.HideBanner();
            HUD.Instance.UpdateUIForNoAds();
        }
        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
