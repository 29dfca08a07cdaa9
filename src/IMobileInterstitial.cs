/*
 * Registers an i-mobile full-screen spot for the Android ids in Start, and shows that spot each
 * time Show is called.
 */
using UnityEngine;

public class IMobileInterstitial : MonoBehaviour {
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;

    /// <summary>
    /// スポットID
    /// </summary>
    private IMobileAdIds ids = new IMobileAdIds();

    void Start()
    {
        // iOSIMobileAdIds is not read.
        ids = AnIMobileAdIds;
        IMobileSdkAdsUnityPlugin.registerFullScreen(
            "YOUR_IMOBILE_PUBLISHER_ID",
            "YOUR_IMOBILE_MEDIA_ID",
            ids.spotId);

        IMobileSdkAdsUnityPlugin.start(ids.spotId);
    }

    public void Show()
    {
        IMobileSdkAdsUnityPlugin.show(ids.spotId);
    }
}
