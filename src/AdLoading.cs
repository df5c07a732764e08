using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JALNEDOR.Ad;

/// <summary>
/// Interstitial with a loading overlay: the overlay is shown, the ad appears after a delay, and the
/// overlay is hidden when the ad closes or fails, or after a timeout.
/// </summary>
public class AdLoading : AdEventBase
{
    [Header("----- GameControllerBase -----")]
    [SerializeField]
    protected AdLauncher adLancherResultIntersitital = null;
    [SerializeField]
    protected GameObject adloadingObject = null;

    /// <summary>
    /// Set only by OnAdLoaded and never cleared here, so later shows pass the check without a new
    /// load.
    /// </summary>
    bool adReady;
    System.Action adStartAction;
    System.Action adFinishAction;

    float loadingTime = 1.5f;
    float forceCloseTime = 5f;

    /// <summary>
    /// The close action is run from Update, so an ad callback only sets it and the overlay is
    /// hidden on the next frame.
    /// </summary>
    void Update()
    {
        if (adFinishAction != null)
        {
        adFinishAction();
        adFinishAction = null;
        }
    }

    public void LoadResultInterstitial()
    {
        adLancherResultIntersitital.LoadAd();
    }

    public void ShowResultInterstitial()
    {
        // Calls before a successful load are ignored, with no overlay.
        if (! adReady)    return;

        StartCoroutine(ShowAd());
    }

    void AdStartAction()
    {
        adloadingObject.gameObject.SetActive(true);
    }

    void AdFinishAction()
    {
    adloadingObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// The overlay stays on screen for loadingTime before the ad, and is hidden forceCloseTime
    /// later even if no close callback comes.
    /// </summary>
    IEnumerator ShowAd()
    {
    AdStartAction();
    yield return new WaitForSeconds(loadingTime);
    adLancherResultIntersitital.ShowAd();
        yield return new WaitForSeconds(forceCloseTime);
    AdFinishAction();
    yield break;
    }

    /// <summary>
    /// Called when an ad request has successfully loaded.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    /// <summary>
    /// Called when an ad request failed to load.
    /// </summary>
    /// <param name='args'>
    /// Arguments. (none)
    /// </param>
    public override void OnAdFailedToLoad(params object[] args)
    {
    // Hides the overlay when loading fails, so it does not stay stuck.
    adFinishAction = AdFinishAction;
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
    adFinishAction = AdFinishAction;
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
