// Stand-in for the i-mobile ad network's Unity plugin: inline banners, full-screen ads and native
// ad data. Nothing is fetched, paid or earned; each logs what it would show. Native data is made
// from the spot id.
using System;
using UnityEngine;

public class IMobileSdkAdsUnityPlugin
{
    public enum AdType { InlineBanner728x90 }
    public enum AdAlignPosition { Middle }
    public enum AdValignPosition { Top }
    static int nextViewId;

    public static void registerInline(string publisherId, string mediaId, string spotId) { }
    public static void registerFullScreen(string publisherId, string mediaId, string spotId) { }
    public static void start(string spotId) { }
    public static void show(string spotId) { Debug.Log("i-mobile full screen ad shown: " + spotId); }
    public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, bool iconAdTitle)
    {
        Debug.Log("i-mobile banner shown: " + spotId);
        return ++nextViewId;
    }
    public static void setVisibility(int adViewId, bool visible) { Debug.Log("i-mobile banner " + adViewId + " visible: " + visible); }
    public static void getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> callback)
    {
        callback(new[] { new IMobileNativeAdObject {
            AdTitle = "【PR】i-mobile native ad, spot " + spotId,
            AdDescription = "i-mobile native ad description, spot " + spotId,
            AdSponserd = "PR",
            AdImage = new Texture() } });
    }
}

public class IMobileNativeAdObject
{
    public string AdTitle;
    public string AdDescription;
    public string AdSponserd;
    public Texture AdImage;

    public void setClickListener(GameObject target) { }
}
