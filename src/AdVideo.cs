using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JALNEDOR.Ad;

/// <summary>
/// Rewarded video; the reward callback passed to ShowAd runs only after the ad reports a reward.
/// </summary>
public class AdVideo : AdEventBase
{
    [SerializeField]
    protected AdLauncher adLancher = null;

    [HideInInspector]
    public bool adReady;

    bool init;
    [HideInInspector]
    public bool load;
    bool adReward;
    System.Action adRewardAction;

    /// <summary>
    /// LoadAd is ignored for the first 3 seconds after Start.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);
        init = true;
    }

    /// <summary>
    /// The reward is delivered from Update, so the callback runs on the main thread a frame after
    /// OnAdRewarded, and only once.
    /// </summary>
    void Update()
    {
        if (adReward && adRewardAction != null)
        {
            adReward = false;
            adRewardAction();
            adRewardAction = null;
        }
    }

    public void LoadAd()
    {
        if (! init)
        {
            return;
        }

        // adReady is cleared so ShowAd is refused until this load succeeds; load marks a request
        // in progress.
        adReady = false;
        load = true;
        adLancher.LoadAd();
    }

    public void ShowAd(System.Action adRewardAction)
    {
        if (! adReady)    return;

        // The callback is stored after ShowAd and replaces any earlier one, so only the latest
        // caller is rewarded.
        adLancher.ShowAd();
        this.adRewardAction = null;
        this.adRewardAction = adRewardAction;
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
        adReady = false;
        load = false;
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
        // A closed ad cannot be shown again, so the next show needs a new LoadAd.
        adReady = false;
        load = false;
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
    adReward = true;
    }
}
