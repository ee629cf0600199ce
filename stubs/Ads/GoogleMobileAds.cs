// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): every ad loads at once and every shown
// rewarded video is watched to the end (OnAdRewarded is raised on the next frame).
using System;
using UnityEngine;
using StubServices;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        static RewardBasedVideoAd()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// Loading always succeeds at once and raises OnAdLoaded before returning, unlike the real
        /// SDK, which loads over the network and can raise OnAdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdPlayback.Play(() => OnAdRewarded?.Invoke(this, new Reward()));
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show() => loaded = false;
    }
}
