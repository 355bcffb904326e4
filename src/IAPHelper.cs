/*
 * Instance creates the helper lazily. Every public call first replaces the listener, so only the
 * latest caller hears answers. Request answers at once when the store controller exists; otherwise
 * it queues the SKU and starts a single initialization. OnInitialized then answers each queued
 * entry through Answer, and OnInitializeFailed fails each one. Purchase never queues and needs the
 * store to be ready already.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases through Unity IAP. The store is set up on the first request with every SKU the
/// tables name; answers go to the listener of the latest call until CancelListener.
/// </summary>
public class IAPHelper : IStoreListener
{
    private static IAPHelper instance;

    public static IAPHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IAPHelper();
            }
            return instance;
        }
    }

    /// <summary>
    /// Stays null until OnInitialized; a non-null controller means the store is ready.
    /// </summary>
    private IStoreController controller;
    private IIAPHelperListener listener;
    /// <summary>
    /// Prevents a second Initialize while one is pending; it is cleared on success or failure, so a
    /// request made after a failure tries again.
    /// </summary>
    private bool initializing;
    // SKUs asked for before the store was ready; null asks for the whole list.
    private List<string> waitingRequests = new List<string>();

    public void InitializeItemList(IIAPHelperListener listener)
    {
        this.listener = listener;
        Request(null);
    }

    public void RequestStoreItemDataFromServer(string sku, IIAPHelperListener listener)
    {
        this.listener = listener;
        Request(sku);
    }

    public void Purchase(string sku, IIAPHelperListener listener)
    {
        this.listener = listener;
        // When the store is not ready, or the SKU is unknown or unavailable, PurchaseFailed is
        // reported right away and nothing is queued.
        Product product = (controller != null) ? controller.products.WithID(sku) : null;
        if (product == null || product.availableToPurchase == false)
        {
            if (this.listener != null) this.listener.PurchaseFailed();
            return;
        }
        controller.InitiatePurchase(product);
    }

    public void CancelListener()
    {
        listener = null;
    }

    private void Request(string sku)
    {
        if (controller != null)
        {
            Answer(sku);
            return;
        }
        // Queued even while initialization is underway, so each request gets its own answer later.
        waitingRequests.Add(sku);
        if (initializing == false)
        {
            initializing = true;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in CollectSkus())
            {
                // Every SKU is registered as a consumable.
                builder.AddProduct(id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }
    }

    private void Answer(string sku)
    {
        if (listener == null)
        {
            return;
        }
        List<IAPItem> itemList = new List<IAPItem>();
        foreach (Product product in controller.products.all)
        {
            // SKUs are matched on the store-specific id; a null SKU takes every available product.
            if (product.availableToPurchase && (sku == null || product.definition.storeSpecificId == sku))
            {
                itemList.Add(new IAPItem(product));
            }
        }
        // Nothing matching or nothing available is reported as RequestFailed, not as an empty
        // list.
        if (itemList.Count == 0)
        {
            listener.RequestFailed();
        }
        else
        {
            listener.RequestComplete(itemList);
        }
    }

    private static HashSet<string> CollectSkus()
    {
        HashSet<string> skus = new HashSet<string>();
        GameDataManager gameDataManager = Singleton<GameDataManager>.Instance;
        // The gem table's keys are the SKUs themselves; the set keeps a SKU named by both tables
        // only once.
        foreach (string sku in gameDataManager.GemDataDict.Keys)
        {
            skus.Add(sku);
        }
        foreach (EItemUID uid in Enum.GetValues(typeof(EItemUID)))
        {
            ItemMetaData itemData = gameDataManager.GetItemData(uid);
            if (itemData != null && string.IsNullOrEmpty(itemData.InAppPurchaseSKUID) == false && itemData.IAPItem)
            {
                skus.Add(itemData.InAppPurchaseSKUID);
            }
        }
        skus.Add(PackageItemEventPopup.packageItemSKU);
        return skus;
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        initializing = false;
        // The queue is copied and cleared before any listener runs.
        List<string> requests = new List<string>(waitingRequests);
        waitingRequests.Clear();
        foreach (string sku in requests)
        {
            // Every answer goes to the current listener, including answers to requests queued
            // under an earlier one.
            Answer(sku);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAPHelper: store unavailable, " + error);
        initializing = false;
        // One RequestFailed is sent per queued request, so three waiting requests give three
        // failures.
        int count = waitingRequests.Count;
        waitingRequests.Clear();
        for (int i = 0; i < count; i++)
        {
            if (listener != null) listener.RequestFailed();
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Complete is returned whether or not a listener received the id.
        if (listener != null) listener.PurchaseComplete(e.purchasedProduct.definition.storeSpecificId);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("IAPHelper: purchase failed, " + failureReason);
        if (listener != null) listener.PurchaseFailed();
    }
    #endregion
}
