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
        // The callback serves this answer only, paid or not, so a later purchase does not give it.
        BuySuccessCallBack callBack = buySuccessCallBack;
        buySuccessCallBack = null;
        if (!paid)
        {
            return;
        }
        // No-ads is marked here, since Setting.noAds sets no callback.
        if (productId == NO_ADS)
        {
            PreManager.setNoAd(true);
        }
        if (callBack != null)
        {
            callBack();
        }
    }
}
