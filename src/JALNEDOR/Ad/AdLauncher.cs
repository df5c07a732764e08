using UnityEngine;

using AdNetwork;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// Loads and shows one ad unit and hands its events to the listener: the one set in the
    /// inspector, else the AdEventBase on this object or above it.
    /// </summary>
    public class AdLauncher : MonoBehaviour
    {
        [SerializeField]
        private AdEventBase _listener = null;

        private AdUnit _adUnit = null;

        private AdUnit Unit
        {
            get
            {
                if (_adUnit == null)
                {
                    if (_listener == null)
                    {
                        _listener = GetComponentInParent<AdEventBase>();
                    }
                    _adUnit = new AdUnit();
                    _adUnit.Loaded += () => _listener.OnAdLoaded();
                    _adUnit.Opening += () => _listener.OnAdOpening();
                    _adUnit.Rewarded += () => _listener.OnAdRewarded();
                    _adUnit.Closed += () => _listener.OnAdClosed();
                }
                return _adUnit;
            }
        }

        public void LoadAd()
        {
            Unit.Load();
        }

        public void ShowAd()
        {
            Unit.Show();
        }

        public void CloseAd()
        {
            Unit.Hide();
        }
    }
}
