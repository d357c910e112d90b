/*
 * Accepts in-app purchases offered through ads only when their SKU is in a fixed list, and
 * completes each finished purchase.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleMobileAdsHandler : IInAppPurchaseHandler
{
    #region implemented members of IInAppPurchaseHandler

    /// <summary>
    /// The only SKU that IsValidPurchase accepts.
    /// </summary>
    private readonly string[] validSkus = { "android.test.purchased" };

    public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
    {
        result.FinishPurchase();
    }

    public bool IsValidPurchase(string sku)
    {
        foreach (string s in validSkus)
        {
            if (sku == s)
            {
                return true;
            }
        }
        return false;
    }

    public string AndroidPublicKey
    {
        get { return null; }
    }

    #endregion
}
