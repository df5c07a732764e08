using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// Receives the events of the ad its AdLauncher loads and shows.
    /// </summary>
    public abstract class AdEventBase : MonoBehaviour
    {
        public abstract void OnAdLoaded(params object[] args);

        public abstract void OnAdFailedToLoad(params object[] args);

        public abstract void OnAdOpening(params object[] args);

        public abstract void OnAdClosed(params object[] args);

        public abstract void OnAdLeavingApplication(params object[] args);

        public abstract void OnAdRewarded(params object[] args);
    }
}
