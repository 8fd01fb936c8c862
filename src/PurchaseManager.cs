/*
 * Sells gem packs through Unity IAP. Start registers the five product ids as consumables and
 * initialises Unity Purchasing with this component as the listener, and OnInitialized keeps the
 * controller in a static field that BuyConsumable needs. BuyConsumable maps a gem amount to its
 * product id and starts the purchase; the store's ProcessPurchase callback maps the id back to an
 * amount and hands it to Credit.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Single-player gem store: a Unity IAP store listener. Gems are credited to ResourceManager only
/// when the store confirms a purchase through ProcessPurchase.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public static IStoreController m_StoreController;
    protected static PurchaseManager instance;

    // Pack i is productIds[i] giving gemAmounts[i]; BuyConsumable takes the amount Menu_UI_IAP.BuyGem got.
    static readonly string[] productIds = { "gem_50", "gem_275", "gem_600", "gems_1875", "gems_6300" };
    /// <summary>
    /// Both arrays are read by the same index, so they must keep the same length and order.
    /// </summary>
    static readonly int[] gemAmounts = { 50, 275, 600, 1875, 6300 };

    void Awake()
    {
        // The component that runs Awake last becomes the one GetInstance returns.
        instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in productIds)
            builder.AddProduct(id, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public static PurchaseManager GetInstance()
    {
        return instance;
    }

    public void BuyConsumable(int gems)
    {
        // BuyConsumable(600) finds index 2 and buys "gem_600"; an amount not in gemAmounts gives
        // -1 and only a log line.
        int i = Array.IndexOf(gemAmounts, gems);
        if (m_StoreController == null || i < 0)
        {
            Debug.Log("BuyConsumable: store not ready or no pack of " + gems + " gems");
            return;
        }
        Product product = m_StoreController.products.WithID(productIds[i]);
        if (product.availableToPurchase)
            m_StoreController.InitiatePurchase(product);
        else
            Debug.Log("BuyConsumable: " + productIds[i] + " is not available");
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialisation failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        int i = Array.IndexOf(productIds, args.purchasedProduct.definition.id);
        if (i >= 0)
            Credit(gemAmounts[i]);
        else
            Debug.Log("ProcessPurchase: unknown product " + args.purchasedProduct.definition.id);
        // Complete is returned for unknown products too, which tells Unity IAP the transaction is
        // finished.
        return PurchaseProcessingResult.Complete;
    }

    protected virtual void Credit(int gems)
    {
        ResourceManager.GetInstance().addGem(gems);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
    }
}
