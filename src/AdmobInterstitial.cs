/*
 * Keeps one Google Mobile Ads interstitial loaded for the Android id and shows it on request.
 * Start makes the first request, and after each close the ad is destroyed and a new one requested,
 * so the next Show normally finds a loaded ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobInterstitial : MonoBehaviour {

    public string iOSAdId;
    public string anAdId;

    private string adId;

    private InterstitialAd interstitial;

    // Use this for initialization
    void Start()
    {

        // Only the Android id is read; iOSAdId is not.
        adId = anAdId;

        RequestInterstitial();
    }

    public void Show()
    {
        // An ad that has not loaded is replaced by a fresh request before Show is called.
        if (!interstitial.IsLoaded())
        {
            interstitial.Destroy();
            RequestInterstitial();
        }

        interstitial.Show();
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(adId);

        AdRequest.Builder requestBuilder = new AdRequest.Builder();

        AdRequest request = requestBuilder.Build();
        interstitial.LoadAd(request);
        // Each new InterstitialAd gets its own close handler, and that handler is what chains the
        // next reload.
        interstitial.OnAdClosed += HandleAdClosed;

    }

    private void HandleAdClosed(object sender, System.EventArgs e)
    {
        interstitial.Destroy();
        RequestInterstitial();

    }


}
