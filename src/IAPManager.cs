using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys no-ads and the card packs through the store; a paid purchase calls buySuccessCallBack once.
/// </summary>
public class IAPManager : MonoBehaviour
{
    public static string NO_ADS = "noads";
    public static string CARD_25 = "card25";
    public static string CARD_75 = "card75";
    public delegate void BuySuccessCallBack();
    public BuySuccessCallBack buySuccessCallBack;

    public void myBuyNoAds()
    {
        BillingStore.Purchase(NO_ADS, onPurchased);
    }

    public void myBuy25Card()
    {
        BillingStore.Purchase(CARD_25, onPurchased);
    }

    public void myBuy75Card()
    {
        BillingStore.Purchase(CARD_75, onPurchased);
    }

    void onPurchased(string productId, bool paid)
    {
        print("purchase " + productId + " paid==" + paid);
        // An unpaid answer drops the callback too, so a later purchase does not give this one.
        if (!paid)
        {
            buySuccessCallBack = null;
            return;
        }
        // No-ads is marked here, since Setting.noAds sets no callback.
        if (productId == NO_ADS)
        {
            PreManager.setNoAd(true);
        }
        if (buySuccessCallBack != null)
        {
            buySuccessCallBack();
        }
        buySuccessCallBack = null;
    }
}
