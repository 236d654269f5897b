// Stand-in for the Google Mobile Ads Unity SDK: ads load at once; Show prints and raises the closing events (ADS_REWARD=skip: no reward).
using System;

#pragma warning disable CS0067
namespace GoogleMobileAds.Api
{
    public static class MobileAds { public static void Initialize(string appId) { } }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class Reward : EventArgs { }
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// Loading completes at once and OnAdFailedToLoad is never raised, unlike the SDK, which
        /// loads over the network and may report failure through that event.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.Out.WriteLine("[ad] interstitial");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.Out.WriteLine("[ad] rewarded video");
            if (Environment.GetEnvironmentVariable("ADS_REWARD") != "skip") OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        // Not SDK: a fresh Instance (nothing loaded, no listeners), for tests.
        public static void Reset() => Instance = new RewardBasedVideoAd();
    }
}
