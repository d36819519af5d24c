using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Single store listener built when the class is first used; it registers every catalog product and
/// starts Unity IAP initialisation.
/// </summary>
public class IAPManager : IStoreListener
{
    private static IAPManager instance = new IAPManager();
    /// <summary>
    /// This delegate type is for the PurchaseSuccessEvent delegate event.
    /// </summary>
    public delegate void PurchaseSuccessEvent(PurchaseEventArgs e);

    /// <summary>
    /// This delegate event happens when the store has successfully initialized and is ready for purchases.
    /// </summary>
    public delegate void StoreInitializedEvent();

    private ProductCatalog catalog;

    protected IStoreController controller;

    public IAPManager()
    {
        catalog = ProductCatalog.LoadDefaultCatalog();

        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);


        foreach (ProductCatalogItem item in catalog.allProducts)
        {
            // Products with store-specific IDs get them mapped per store; others use their catalog
            // ID everywhere.
            if (item.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (StoreID storeID in item.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(item.id, item.type, ids);
            }
            else
            {
                builder.AddProduct(item.id, item.type);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// A static event that fires when the store has successfully intialized.
    public static event StoreInitializedEvent OnStoreInitializedEvent;

    /// A static event that fires when a purchase has been successful.
    public static event PurchaseSuccessEvent OnPurchaseSuccessEvent;

    /// <summary>
    /// A listener added after initialisation is fired right away, and so are all listeners added
    /// before it.
    /// </summary>
    public void AddStoreInitializedListener(StoreInitializedEvent e)
    {
        OnStoreInitializedEvent += e;
        if (this.controller != null)
        {
            OnStoreInitializedEvent();
        }
    }

    /// <summary>
    /// Instance of the IAPManager object.
    /// </summary>
    public static IAPManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Access the store controller to check on stuff or do stuff.
    /// </summary>
    public IStoreController StoreController
    {
        get { return this.controller; }
    }

    /// <summary>
    /// Call to start the purchase or subscribe flow for a product.
    /// </summary>
    /// <param name="productID">The ID of the product to purchase/subscribe.</param>
    public void InitiatePurchase(string productID)
    {
        this.controller.InitiatePurchase(productID);
    }

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    /// <param name="controller">The Unity IAP controller.</param>
    /// <param name="extensions">The extensions provider</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Store initialized.");
        // The controller stays null until this point, so purchases made earlier fail.
        this.controller = controller;

        if (OnStoreInitializedEvent != null)
        {
            Debug.Log("Send initialized event.");
            OnStoreInitializedEvent();
        }
    }

    ///<summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    ///</summary>
    /// <param name="error">An enum of what initialization failed.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Purchasing failed to initialize.");
    }

    ///<summary>
    /// Called when a purchase completes.
    ///
    /// May be called at any time after OnInitialized().
    ///
    /// Our example does not implement server-side verification.
    ///</summary>
    /// <param name="e">An event object provided by Unity IAP about the product purchase.</param>
    /// <returns> Return either PurchaseProcess.Complete if we are done, or PurchaseProcess.Pending if the server needs to handle more work.</returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase successful " + e);

        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(e);
        }
        // Completing immediately tells the store the purchase is finished, so it will not be
        // delivered again.
        return PurchaseProcessingResult.Complete;
    }

    ///<summary>
    /// The purchase failed.
    ///
    /// Our example does nothing but write to the Log. A production should consider
    /// taking other actions.
    ///</summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogError("Purchase failed " + reason);
    }
}
