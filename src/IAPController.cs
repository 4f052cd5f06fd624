/*
 * Sets up Unity IAP with one non-consumable product and turns ads off in DataController when it is
 * bought. Start calls InitializePurchasing, which registers the product and gives this object to
 * the store as its listener. The store replies asynchronously through OnInitialized or
 * OnInitializeFailed. The controller and extension provider are static, so a later instance of
 * this component skips initialization. BuyRemoveAds works only after OnInitialized, and the
 * outcome arrives through ProcessPurchase or OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour, IStoreListener
{
    public static IAPController Instance;

    /// <summary>
    /// Static fields keep the store connection across scene reloads and new instances of this
    /// component.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string PRODUCT_REMOVE_ADS = "remove_ads";


    void Start()
    {
        Instance = this;
        if (m_StoreController == null)
            InitializePurchasing ();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_REMOVE_ADS, ProductType.NonConsumable);
        // Asynchronous: IsInitialized stays false until OnInitialized stores both references.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        BuyProductID(PRODUCT_REMOVE_ADS);
    }

    private void BuyProductID(string productId)
    {
        // A purchase requested before initialization finishes is only logged, not queued.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result comes back later through ProcessPurchase or OnPurchaseFailed.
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

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_REMOVE_ADS, StringComparison.Ordinal))
        {
            Debug.Log("Ads turned off, thank you for the support!");
            // This sets only the in-memory flag; it reaches PlayerPrefs the next time
            // DataController.SaveData runs.
            DataController.Instance.adsTurnedOff = true;
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for unrecognized products too, so the store treats every purchase
        // as handled.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
