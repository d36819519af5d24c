/*
 * Turns a hold-to-activate button on the same object into a purchase request. The product ID is
 * read from the settings in Start, and each activation passes it to the IAPManager singleton's
 * InitiatePurchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPButtonHelper : MonoBehaviour
{
    public GameSettings.Settings _settings;
    private string productId;
    // Start is called before the first frame update
    void Start()
    {
        productId = _settings.iapConfig.IAPRemoveAdsId;
        HoldToActivateButton button = GetComponent<HoldToActivateButton>();
        // Requires a HoldToActivateButton component on the same GameObject.
        button.OnActivateEvent += ActivateAfterHold;
    }

    void PurchaseProduct(){
        Debug.Log("IAPButtonHelper.PurchaseProduct() with product ID: " + productId);
        IAPManager.Instance.InitiatePurchase(productId);
    }

    void ActivateAfterHold(GameObject source) {
        PurchaseProduct();
    }
}
