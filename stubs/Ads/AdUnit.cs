// Stand-in for the ad network SDK behind JALNEDOR.Ad.AdLauncher: nothing is fetched or shown. A load always
// has a blank ad ready; showing it plays it to its end at once (opening, reward, closing) and logs that it was shown.
using System;

namespace AdNetwork
{
    public class AdUnit
    {
        public event Action Loaded;
        public event Action Opening;
        public event Action Rewarded;
        public event Action Closed;

        private bool _ready;

        public void Load()
        {
            _ready = true;
            Loaded?.Invoke();
        }

        public void Show()
        {
            if (!_ready)
            {
                return;
            }
            _ready = false;
            UnityEngine.Debug.Log("AdNetwork: ad shown");
            Opening?.Invoke();
            Rewarded?.Invoke();
            Closed?.Invoke();
        }

        public void Hide()
        {
            _ready = false;
        }
    }
}
