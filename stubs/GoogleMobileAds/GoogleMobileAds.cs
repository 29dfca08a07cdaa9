// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: a banner view and an interstitial with
// their load and close events, raised on the next frame as the SDK would. Nothing is fetched,
// paid or earned; each logs what it would show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request)
        {
            Common.AdLog.Say("admob banner loaded: " + adUnitId);
            Engine.Later(() => { if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); });
        }
        public void Show() { Common.AdLog.Say("admob banner Show"); }
        public void Hide() { Common.AdLog.Say("admob banner Hide"); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            Common.AdLog.Say("admob interstitial shown: " + adUnitId);
            Engine.Later(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
        }
        public void Destroy() { loaded = false; }
    }
}

namespace GoogleMobileAds.Common
{
    public static class AdLog
    {
        public static void Say(string line) { Debug.Log(line); }
    }
}
