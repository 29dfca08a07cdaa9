/*
 * Static helpers around the Unity Ads SDK. Init sets it up only on supported platforms. Show plays
 * the default placement and reports through a callback whether the video finished.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static void Init()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }
        else
        {
            Debug.Log("Platform not supported");
        }
    }

    public static bool IsReady()
    {
        return  Advertisement.isReady(null);
    }

    /// <summary>
    /// The callback is called once on every path and must not be null. Only a Finished result gives
    /// true. A skipped or failed play, or an ad that is not ready, shows a dialog and gives false.
    /// </summary>
    public static void Show(Action <bool> callback)
    {
        if (Advertisement.isReady(null))
        {
            ShowOptions options = new ShowOptions();
            options.pause = true;
            options.resultCallback = result => {
                if( result.ToString() == "Finished" ){
                    callback (true);
                } else {
                    Dialog.ShowTitleDialog("動画再生中にエラーが発生しました", null);
                    callback (false);
                }
            };
            Advertisement.Show(null, options);
        } else {
                Dialog.ShowTitleDialog("動画の読み込みに失敗しました", null);
            callback (false);
        }
    }

}
