/*
 * Shows a nend native ad view and cycles it: the view is hidden after hideSec when isTimerHide is
 * set, then reloaded after reloadSec. Update drives both timers. OnLoaded displays and renders the
 * view once it reports loaded, and DispAdView starts a typing animation of the title. After four
 * loads the cycle stops fetching and only shows the view again.
 */
using UnityEngine;
using System.Collections;
using NendUnityPlugin.AD.Native;
using NendUnityPlugin.AD.Native.Utils;
using uTools;

public class NendNativeAd : MonoBehaviour {
    public GameObject viewObj;

    public NendAdNative nendAdNative;
    public NendAdNativeView nendAdNativeView;
    public uTweenScale utScale;
    public bool isTimerHide;
    public float hideSec;
    public float reloadSec;
    public int maxTextNum=12;

    public NendAdNativeText titleText;



    private bool isShowing;
    private float hideTimer;
    /// <summary>
    /// Starts at 1, so the first load is requested about one second after start.
    /// </summary>
    private float reloadTimer=1f;
    private int reloadCount;

    void Awake()
    {
        NendAdLogger.LogLevel = NendAdLogger.NendAdLogLevel.NOTICE;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isShowing && isTimerHide)
        {
            hideTimer += Time.deltaTime;

            if (hideTimer >= hideSec)
            {
                viewObj.SetActive(false);
                isShowing = false;
                hideTimer = 0f;
                // A reloadSec of 0 or less leaves reloadTimer not positive, so no further reload
                // or redisplay happens.
                reloadTimer = reloadSec;
            }
        }


        if (!isShowing && reloadTimer >0)
        {
            reloadTimer -= Time.deltaTime;

            if (reloadTimer <= 0)
            {
               
                // The first four reloads call LoadAd; from the fifth on, the view is shown again
                // without a new load.
                if (reloadCount >= 4)
                {
                    DispAdView();
                }
                else
                {
                    nendAdNative.LoadAd();
                    reloadCount += 1;
                }
                // Scheduled again, so a load that brings no ad is tried once more.
                reloadTimer = reloadSec;
            }
        }
	}

    public void OnLoaded()
    {

        // When the view has not loaded it stays hidden, and the reload timer tries again.
        if (nendAdNativeView.Loaded)
        {
            // DispAdView comes before RenderAd; the title animation waits 0.1 s before reading the
            // text, so it reads it after RenderAd has run.
            DispAdView();

            nendAdNativeView.RenderAd();
        }
    }

    void DispAdView()
    {
        viewObj.SetActive(true);
        isShowing = true;
        // Resetting hideTimer gives each display a full hideSec.
        hideTimer = 0;

        StartCoroutine(PlayTextAnimaiton());
    }


    IEnumerator PlayTextAnimaiton()
    {
        yield return new WaitForSeconds(0.1f);

        float timer = 0f;
        int textNum = 1;

        string allText = titleText.text;
       
        if (allText.Length > 0)
        {
            titleText.text = string.Empty;

            while (true)
            {
                timer += Time.deltaTime;

                if (timer > 0.1f)
                {
                    titleText.text = allText.Substring(0, textNum);
                    timer = 0f;
                    textNum++;

                    if (textNum > allText.Length)
                    {
                        break;
                    }

                    // A title longer than maxTextNum stops early: with 12 and a 20-character
                    // title, 10 characters appear and then "…" is added.
                    if (allText.Length > maxTextNum)
                    {
                        if (textNum >= (maxTextNum-1))
                        {
                            titleText.text += "…";
                            break;
                        }
                    }

                }

                yield return null;
            }
        }


    }

}
