using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JALNEDOR.Ad;

/// <summary>
/// Banner that starts loading 3 seconds after Start and shows itself as soon as the load succeeds.
/// </summary>
public class AdBanner : AdEventBase
{
    [SerializeField]
    private AdLauncher adLauncher = null;

    void Start()
    {
    ShowAd();
    }

    public void ShowAd()
    {
        StartCoroutine(BannerShow());
    }

    /// <summary>
    /// The wait gives the ad layer time to set up before LoadAd is called.
    /// </summary>
    IEnumerator BannerShow()
    {
        yield return new WaitForSeconds(3f);
        adLauncher.LoadAd();
        yield break;
    }

    public void CloseAd()
    {
        adLauncher.CloseAd();
    }

    /// <summary>
    /// Called when an ad request has successfully loaded.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdLoaded(params object[] args)
    {
        // Showing happens only once the load completes; a failed load shows nothing and is not
        // retried here.
        adLauncher.ShowAd();
    }

    /// <summary>
    /// Called when an ad request failed to load.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdFailedToLoad(params object[] args)
    {
    }

    /// <summary>
    /// Called when an ad is clicked and going to start a new Activity that will
    /// leave the application (e.g. breaking out to the Browser or Maps
    /// application).
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdOpening(params object[] args)
    {
    }

    /// <summary>
    /// Called when the user returns from the overlay.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdClosed(params object[] args)
    {
    }

    /// <summary>
    /// Called when an ad leaves the application (e.g., to go to the browser).
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    /// <summary>
    /// Called when the user successfully rewarded.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdRewarded(params object[] args)
    {
    }
}
