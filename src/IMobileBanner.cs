/*
 * Shows an i-mobile inline banner for the Android spot id at Start and then toggles its
 * visibility. Start registers and starts the spot, shows a 728x90 banner centred at the top, and
 * keeps the view id the plugin returns; Show and Hide pass that id to setVisibility.
 * isBannerShowing lets Hide skip the plugin call when the banner is already hidden, while Show
 * always calls it.
 */
using UnityEngine;

public class IMobileBanner : MonoBehaviour
{
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;

    /// <summary>
    /// バナー生成後に受け取れるID
    /// 表示非表示、削除を行うのに必要
    /// </summary>
    private int adViewId;
    /// <summary>
    /// スポットID
    /// </summary>
    private IMobileAdIds ids = new IMobileAdIds();
    private bool isBannerShowing;

    void Start()
    {
        bool flag = false;

        ids =AnIMobileAdIds;

        IMobileSdkAdsUnityPlugin.registerInline(
            "YOUR_IMOBILE_PUBLISHER_ID",
            "YOUR_IMOBILE_MEDIA_ID",
            ids.spotId);
        IMobileSdkAdsUnityPlugin.start(ids.spotId);

        adViewId = IMobileSdkAdsUnityPlugin.show(
            ids.spotId,
            IMobileSdkAdsUnityPlugin.AdType.InlineBanner728x90,
            IMobileSdkAdsUnityPlugin.AdAlignPosition.Middle,
            IMobileSdkAdsUnityPlugin.AdValignPosition.Top,
            flag);
        isBannerShowing = true;
    }

    /// <summary>
    /// 端末がアスペクト比9:16なのか確認する
    /// </summary>
    /// <returns>端末がアスペクト比9:16ならtrue</returns>
    private bool IsMajorIPhoneDevice()
    {
        // Only these three exact portrait sizes match; the same screens reported in landscape,
        // such as 1136 by 640, return false.
        if (Screen.width == 640 && Screen.height == 1136)
        {
            return true;
        }
        else if (Screen.width == 750 && Screen.height == 1334)
        {
            return true;
        }
        else if (Screen.width == 1080 && Screen.height == 1920)
        {
            return true;
        }
        return false;
    }

    public void Show()
    {
        IMobileSdkAdsUnityPlugin.setVisibility(adViewId, true);
        isBannerShowing = true;
    }

    public void Hide()
    {
        if (!isBannerShowing)
        {
            return;
        }

        IMobileSdkAdsUnityPlugin.setVisibility(adViewId, false);
        isBannerShowing = false;

    }


}
