using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerCustom : MonoBehaviour {

    const string DevKey = "YOUR_APPSFLYER_DEV_KEY";
    const string PackageName = "YOUR_APPSFLYER_APP_ID";
    const string AppleAppId = "";


#if !UNITY_EDITOR
    void Start()
    {
        AppsFlyer.setAppsFlyerKey(DevKey);
        if (MainManager.User != null && !string.IsNullOrEmpty(MainManager.User.GenerateId))
        {
            AppsFlyer.setCustomerUserID(MainManager.User.GenerateId);
        }
        AppsFlyer.setAppID(PackageName);
        AppsFlyer.init(DevKey, "AppsFlyerTrackerCallbacks");
    }
#endif

    public static void Purchase(int revenue)
    {
#if !UNITY_EDITOR
        AppsFlyer.setCurrencyCode ("JPY");

        var ditionnary = new Dictionary<string, string>();
                ditionnary.Add ("af_currency", "JPY");
                ditionnary.Add ("af_revenue", revenue.ToString());
                ditionnary.Add ("af_quantity", "1");
        AppsFlyer.trackRichEvent ("af_purchase", ditionnary);
#endif
    }

    public static void Purchase(double revenue, string currency)
    {
#if !UNITY_EDITOR
        AppsFlyer.setCurrencyCode ("JPY");

        var ditionnary = new Dictionary<string, string>();
                ditionnary.Add ("af_currency", currency);
                ditionnary.Add ("af_revenue", revenue.ToString());
                ditionnary.Add ("af_quantity", "1");
        AppsFlyer.trackRichEvent ("af_purchase", ditionnary);
#endif
    }
}
