using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The remove-ads purchase in the main menu. The stand-in store is the process's,
/// as IAPManager is: it answers the first menu a frame after it starts.</summary>
public class PurchaseTests : GameTest
{
    static GameObject RemoveAds => Obj("RemoveAds");

    /// <summary>
    /// Single throws unless exactly one remove_ads product exists.
    /// </summary>
    static Product RemoveAdsProduct => IAPManager.Instance.StoreController.products.all.Single(p => p.definition.id == "remove_ads");

    [Fact]
    public void Remove_ads_shows_without_a_receipt_fails_unpaid_and_hides_after_a_purchase()
    {
        Load("MainMenu");
        // The store answers on the next frame, so the wait lets OnInitialized arrive before the
        // button is checked.
        Run("wait 0.1");
        Assert.True(RemoveAds.activeSelf);

        string printed = Printing("hold RemoveAds 2");
        Assert.Contains("IAPButtonHelper.PurchaseProduct() with product ID: remove_ads", printed);
        Assert.Contains("error: Purchase failed PaymentDeclined", printed);
        Assert.True(RemoveAds.activeSelf);

        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(RemoveAdsProduct));
        Assert.False(RemoveAds.activeSelf);

        // Left and opened again, the menu alone hears the next purchase.
        Load("MainMenu");
        Run("wait 0.1");
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(RemoveAdsProduct));
        Assert.False(RemoveAds.activeSelf);
    }

    [Fact]
    public void A_receipt_keeps_the_button_hidden()
    {
        Load("MainMenu");
        Run("wait 0.1");
        // The store outlives scene loads, so this receipt is seen by the reloaded menu.
        RemoveAdsProduct.hasReceipt = true;
        try
        {
            Load("MainMenu");
            Run("wait 0.1");
            Assert.False(RemoveAds.activeSelf);
        }
        finally
        {
            // Resets the shared product so later tests start with no receipt.
            RemoveAdsProduct.hasReceipt = false;
        }
    }

    [Fact]
    public void With_iap_off_the_button_stays_hidden_and_the_store_is_not_asked()
    {
        game.settings.iapConfig.enableIAP = false;
        Load("MainMenu");
        // Only the wait's output is captured, so no remove_ads line means the store was never
        // asked.
        string printed = Printing("wait 0.1");
        Assert.False(RemoveAds.activeSelf);
        Assert.DoesNotContain("remove_ads", printed);
    }
}
