/*
 * Picks one ad network per ad kind from a JSON reply fetched at startup and routes every show and
 * hide request to that network's component. Start runs the GetJson coroutine. Its callback stores
 * the parsed AdTypeData, instantiates the chosen banner and interstitial prefabs, prunes the
 * native ad objects and initialises the video provider, and only then sets initEnd. The public
 * methods switch on the same adTypeData strings. A type string that no case lists, or null, falls
 * to the default branch: nend for banners and interstitials, imobile for dialog ads and unityads
 * for video. IsVideoAdReady can rewrite videoad_type once, so that video falls back to the other
 * provider.
 */
using UnityEngine;
using System.Collections;
using NendUnityPlugin.AD;
using System;
using NendUnityPlugin.Common;
using System.Collections.Generic;

public class AdManager : MonoBehaviour 
{
    /// <summary>
    /// ShowInst's perCount for each place that calls it.
    /// </summary>
    public static class AdPattern
    {
        /// <summary>
        /// Passed as perCount to ShowInst, so with 2 every second counted call shows an
        /// interstitial; the counter is one field shared by all callers, so calls from other places
        /// also advance it.
        /// </summary>
        public const int settingPanelOpen = 2;
        public const int settingPanelClose = 2;
    }

    /// <summary>
    /// Of each prefab pair, only the one whose network matches the fetched type is instantiated,
    /// once, by InitBanner or InitInst.
    /// </summary>
    public GameObject nendBannerPrefab;
    public GameObject nendInstPrefab;
    public GameObject imobileBannerPrefab;
    public GameObject imobileInstPrefab;
    public GameObject admobBannerPrefab;
    public GameObject admobInstPrefab;

    /// <summary>
    /// Native ad objects already placed in the scene; SetNativeAd deactivates and empties whichever
    /// list does not belong to the fetched native ad type.
    /// </summary>
    public List<GameObject> imobileNativeAdObjList = new List<GameObject>();
    public List<GameObject> nendNativeAdObjList = new List<GameObject>();

    /// <summary>
    /// Calls to ShowInst since the last interstitial was queued.
    /// </summary>
    int interstitialShowCount;


    /// <summary>
    /// Only the field for the fetched type is assigned and the others stay null, so the show and
    /// hide switches must read the same type string that chose them.
    /// </summary>
    private NendAdBanner nendBanner;
    private IMobileBanner imobileBanner;
    private AdmobBanner admobBanner;

    private NendInterstitial nendInst;
    private IMobileInterstitial imobileInst;
    private AdmobInterstitial admobInst;

    private AdTypeData adTypeData = new AdTypeData();


    /// <summary>
    /// Set after every init step has run; only ShowBanner and HideBanner check it, and they drop
    /// earlier calls rather than queueing them.
    /// </summary>
    private bool initEnd;
    /// <summary>
    /// Limits IsVideoAdReady to a single provider swap per run.
    /// </summary>
    private bool isSwapVideoAd;

    void Start () 
	{
        Debug.Log("CheckAdTypeData");
        // All init steps live inside the callback because each one switches on the fetched types;
        // GetJson calls it with a fresh AdTypeData when the request or parse fails, so init still
        // happens.
        StartCoroutine(GetJson(_adTypeData =>
        {

            adTypeData = _adTypeData;

            Debug.Log(adTypeData.ToString());

            InitBanner();
            InitInst();
            SetNativeAd();
            InitVideoAd();

            initEnd = true;
        }));

    }

    void InitBanner()
    {
        Debug.Log("InitBanner:" + adTypeData.inst_type);

        GameObject obj = null;

        switch (adTypeData.banner_type)
        {
            default:
            case "nend":
                obj = Instantiate(nendBannerPrefab);
                // The nend banner component is looked up through NendUtils by the clone's name
                // instead of being read from obj.
                nendBanner = NendUtils.GetBannerComponent(obj.name);
                break;

            case "imobile":
                obj = Instantiate(imobileBannerPrefab);
                imobileBanner = obj.GetComponent<IMobileBanner>();
                break;

            case "admob":
                obj = Instantiate(admobBannerPrefab);
                admobBanner = obj.GetComponent<AdmobBanner>();
                break;

        }
    }

    void InitInst()
    {
        Debug.Log("InitInst:" + adTypeData.inst_type);

        GameObject obj = null;

        switch (adTypeData.inst_type)
        {
            default:
            case "nend":
                obj = Instantiate(nendInstPrefab);
                nendInst = obj.GetComponent<NendInterstitial>();
                break;

            case "imobile":
                obj = Instantiate(imobileInstPrefab);
                imobileInst = obj.GetComponent<IMobileInterstitial>();
                break;

            case "admob":
                obj = Instantiate(admobInstPrefab);
                admobInst = obj.GetComponent<AdmobInterstitial>();
                break;
        }

    }

    void InitVideoAd()
    {
        Debug.Log("InitVideoAd:" + adTypeData.videoad_type);

        switch (adTypeData.videoad_type)
        {
            default:
            case "unityads":
                UnityAds.Init();
                break;

            case "maio":
                MaioManager.Instance.Init("YOUR_MAIO_MEDIA_ID");
                break;
        }
    }


    void SetNativeAd()
    {
        // A list is kept only when its network is the chosen one; with any other type, null
        // included, both lists are deactivated and cleared.
        if (adTypeData.nativead_type != "nend")
        {
            foreach (GameObject obj in nendNativeAdObjList)
            {
                obj.SetActive(false);
            }

            nendNativeAdObjList.Clear();
        }

        if (adTypeData.nativead_type != "imobile")
        {
            foreach (GameObject obj in imobileNativeAdObjList)
            {
                obj.SetActive(false);
            }

            imobileNativeAdObjList.Clear();
        }


    }

    public void ShowBanner()
    {
        // Before the config arrives the banner fields are still null, so the call is dropped and
        // the caller must call again after init.
        if (!initEnd)
        {
            return;
        }

        switch (adTypeData.banner_type)
        {
            default:
            case "nend":
                // nend pairs Show with Resume here, and HideBanner pairs Hide with Pause.
                nendBanner.Show();
                nendBanner.Resume();
                break;

            case "imobile":
                imobileBanner.Show();
                break;

            case "admob":
                admobBanner.Show();
                break;

        }

    }

    public void HideBanner()
    {
        if (!initEnd)
        {
            return;
        }

        switch (adTypeData.banner_type)
        {
            default:
            case "nend":
                nendBanner.Hide();
                nendBanner.Pause();
                break;

            case "imobile":
                imobileBanner.Hide();
                break;

            case "admob":
                admobBanner.Hide();
                break;

        }

    }


    public void ShowDilaogAd(int per = 100)
    {
        // Random.Range with ints returns 0 to 99, so the ad shows when the roll is below per: per
        // 30 shows on rolls 0 to 29, 30% of calls; per 100 always shows and per 0 never does.
        if (per <= UnityEngine.Random.Range(0, 100))
        {
            return;
        }

        switch (adTypeData.dialogad_type)
        {
            // An empty dialogad_type turns dialog ads off; null or any unlisted value still goes
            // to imobile.
            case "":
                break;

            default:
            case "imobile":
                // Registration, start and show all run again on every call that passes the roll.
                IMobileSdkAdsUnityPlugin.registerFullScreen(
                    "YOUR_IMOBILE_PUBLISHER_ID", "YOUR_IMOBILE_MEDIA_ID", "YOUR_IMOBILE_SPOT_ID");
                IMobileSdkAdsUnityPlugin.start("YOUR_IMOBILE_SPOT_ID");
                IMobileSdkAdsUnityPlugin.show("YOUR_IMOBILE_SPOT_ID");
                break;

        }

    }

    public void ShowInst(int perCount = 1, float delay=0f)
    {
        // The counter keeps rising on every call until an ad fires: with perCount 3, the third
        // call shows one. It is reset when the show is queued, so calls made during the delay
        // count toward the next one.
        interstitialShowCount++;

        if (interstitialShowCount >= perCount)
        {
            Debug.Log("ShowInst:" + adTypeData.inst_type);

            interstitialShowCount = 0;

            // The switch runs when the timer fires, so it reads inst_type and the component fields
            // as they are at that moment; the null checks make a call before init do nothing but
            // reset the counter.
            InstantTimer.Instance.Wait(delay, () =>
            {
                switch (adTypeData.inst_type)
                {
                    default:
                    case "nend":
                        if (nendInst != null)
                        {
                            nendInst.Show();
                        }
                        break;

                    case "imobile":
                        if (imobileInst != null)
                        {
                            imobileInst.Show();
                        }
                        break;

                    case "admob":
                        if (admobInst != null)
                        {
                            admobInst.Show();
                        }
                        break;
                }
            });
        }

    }

    public bool IsVideoAdReady()
    {
        bool ret = false;

        switch (adTypeData.videoad_type)
        {
            default:
            case "unityads":
                ret = UnityAds.IsReady();
                break;

            case "maio":
                ret = MaioManager.Instance.IsReady();
                break;
        }


        // On the first failure the provider is switched for the rest of the run, initialised and
        // checked once more: if unityads is not ready, maio is initialised and its IsReady result
        // is returned. isSwapVideoAd is set before the recursive call, so the recursion stops
        // there and no later failure swaps back.
        if (!ret)
        {
            if (!isSwapVideoAd)
            {
                SwapVideoAdType();

                isSwapVideoAd = true;
                InitVideoAd();
                return IsVideoAdReady();
            }
        }

        return ret;
    }

    public void ShowVideoAd(Action<bool> callback)
    {
        // Uses whichever provider IsVideoAdReady last left in videoad_type and passes the
        // provider's result to callback unchanged.
        switch (adTypeData.videoad_type)
        {
            default:
            case "unityads":
                UnityAds.Show(result =>
                {
                    callback.Invoke(result);
                });
                break;

            case "maio":
                MaioManager.Instance.Show(result =>
                {
                    callback.Invoke(result);
                });

                break;
        }

    }

    public string GetWallType()
    {
        // Returns wall_type as received, or whatever a fresh AdTypeData holds when the fetch
        // failed.
        return adTypeData.wall_type;
    }


    IEnumerator GetJson(Action<AdTypeData> callback)
    {

        string adTypeUrl = "http://notice.example/adType_index?appid=YOUR_APP_ID&osname=android&version=2.2";

        WWW www = new WWW(adTypeUrl);

        // データが受信されるまで待機する
        yield return www;

        // データの受信に成功した場合
        if (www.error == null && IsJson(www.text) && www.text != "[]")
        {
            // Text that passes IsJson but is an array, or an object LitJson cannot map, ends up in
            // the catch below.
            AdTypeData data;
            try
            {
                data = LitJson.JsonMapper.ToObject<AdTypeData>(www.text);
            }
            catch (Exception e)
            {
                // A reply that does not read as ad types counts as none.
                Debug.Log(e.Message);
                data = new AdTypeData();
            }

            // callback runs exactly once on either branch, so Start's init always follows the
            // fetch.
            callback(data);
        }
        // データの受信に失敗した場合
        else
        {
            Debug.Log(www.error);
            // A failed request, text that is not JSON and an empty array all give a fresh
            // AdTypeData.
            AdTypeData data = new AdTypeData();

            callback(data);
        }
    }

    bool IsJson(string input)
    {
        // Only the first and last non-blank characters are checked: "{x}" passes and is left to
        // the parser, while a reply with trailing text after the brace fails.
        input = input.Trim();
        return input.StartsWith("{") && input.EndsWith("}")
            || input.StartsWith("[") && input.EndsWith("]");
    }


    void SwapVideoAdType()
    {
        // maio becomes unityads; unityads, null or anything else becomes maio.
        string type = adTypeData.videoad_type;

        switch (adTypeData.videoad_type)
        {
            case "maio":
                type = "unityads";
                break;

            default:
            case "unityads":
                type = "maio";
                break;
        }

        adTypeData.videoad_type = type;
    }



}
