using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class AdmobBanner : MonoBehaviour
{
    public string iOSAdId;
    public string anAdId;

    private BannerView bannerView;
    private bool isBannerShowing;

    private string adId = string.Empty;

    void Start()
    {

        adId = anAdId;


        CreateBanner();
    }

    private void CreateBanner()
    {

        // The banner is created and loaded at Start and stays on screen until Hide is called.
        bannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);


        AdRequest.Builder requestBuilder = new AdRequest.Builder();

        AdRequest request = requestBuilder.Build();
        bannerView.LoadAd(request);
        // It counts as showing from the request, so a Hide before the load ends still hides it.
        isBannerShowing = true;

        // The handler is added after LoadAd, so a load that completes synchronously never calls it.
        bannerView.OnAdLoaded += AdShowed;

    }

    private void AdShowed(object sender, System.EventArgs e)
    {
        isBannerShowing = true;
    }

    public void Show()
    {
        bannerView.Show();
        isBannerShowing = true;
    }

    public void Hide()
    {
        if (!isBannerShowing)
        {
            return;
        }

        bannerView.Hide();
        isBannerShowing = false;
    }

}
