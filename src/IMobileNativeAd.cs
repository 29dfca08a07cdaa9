/*
 * Fills a UI card with an i-mobile native ad after a set delay. Update counts time up to
 * initDelaySec, and then Init registers and starts the Android spot and requests native ad data.
 * The callback shows the hidden background and writes the first ad's title, description, sponsor
 * and image. It then runs the optional image and text effects and makes the image clickable.
 * IMobileAdIds is the serializable spot-id holder shared by the i-mobile components.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using uTools;

[Serializable]
public class IMobileAdIds
{
    public string spotId;
}

public class IMobileNativeAd : MonoBehaviour
{
    /// <summary>
    /// Titles longer than this are cut: with 12, a 15-character title keeps 11 characters plus "…",
    /// 12 in all.
    /// </summary>
    public int maxTitleLen=12;
    public Image bgImage;
    public Text AdTitle;
    public Text AdDescription;
    public Text AdSponcered;
    public RawImage AdImage;
    public uTweenScale adImageUtScale;

    public bool isUseImageEffect;
    public bool isUseTextEffect;

    public float initDelaySec;
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;

    IMobileAdIds ids = new IMobileAdIds();


    private bool isInit;
    private float initDelayTimer;

    private void Awake()
    {
        // The card stays hidden until an ad arrives; if no ad arrives it never shows.
        bgImage.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (isInit)
        {
            return;
        }

        initDelayTimer += Time.deltaTime;
        // With initDelaySec 0 the first frame inits; isInit is set first thing in Init, so the
        // request is made only once.
        if (initDelayTimer >= initDelaySec)
        {
            Init();
        }
    }

    private void Init()
    {
        isInit = true;

        ids = AnIMobileAdIds;

        IMobileSdkAdsUnityPlugin.registerInline(
            "YOUR_IMOBILE_PUBLISHER_ID",
            "YOUR_IMOBILE_MEDIA_ID",
            ids.spotId);

        IMobileSdkAdsUnityPlugin.start(ids.spotId);
        Action<IMobileNativeAdObject[]> myrestCallbackAction =
                delegate (IMobileNativeAdObject[] adArray)
                {
                    // Only the first ad in the array is used.
                    IMobileNativeAdObject adObject = adArray[0];

                    bgImage.gameObject.SetActive(true);

                    string title = adObject.AdTitle;
                    if (title.Length > maxTitleLen)
                    {
                        title = title.Substring(0, maxTitleLen - 1);
                        title += "…";
                    }

                    AdTitle.text = title;
                    AdDescription.text = adObject.AdDescription;
                    AdSponcered.text =  adObject.AdSponserd;

                    AdImage.texture = adObject.AdImage;

                    if (isUseImageEffect)
                    {
                        PlayImageUtScale();
                    }

                    if (isUseTextEffect)
                    {
                        // The typing effect starts from the already shortened title.
                        StartCoroutine(PlayTextAnimaiton());
                    }

                    adObject.setClickListener(AdImage.gameObject);

                };
        IMobileSdkAdsUnityPlugin.getNativeAdData(ids.spotId, myrestCallbackAction);

    }

    private void PlayImageUtScale()
    {
        if (adImageUtScale != null)
        {
            // Reset comes before the new values so a repeat play starts again from zero scale; the
            // image grows from 0 to full size over 0.7 s with a bouncing ease.
            adImageUtScale.Reset();
            adImageUtScale.duration = 0.7f;
            adImageUtScale.from = new Vector3(0f, 0f, 0f);
            adImageUtScale.to = new Vector3(1f, 1f, 1f);
            adImageUtScale.easeType = EaseType.easeOutBounce;
            adImageUtScale.Play(PlayDirection.Forward);
        }

    }

    private IEnumerator PlayTextAnimaiton()
    {
        float timer = 0f;
        int textNum = 1;

        string allText = AdTitle.text;
        string dispText = string.Empty;

        AdTitle.text = string.Empty;

        // An empty title is left empty.
        while (allText.Length > 0)
        {
            timer += Time.deltaTime;

            // One more character appears about every 0.1 s: "Ad" shows "A", then "Ad", and then
            // the loop ends.
            if (timer > 0.1f)
            {
                AdTitle.text = allText.Substring(0, textNum);
                timer = 0f;
                textNum++;

                if (textNum > allText.Length)
                {
                    break;
                }
            }

            yield return null;
        }

    }
}
