/*
 * Bridges Unity to the maio video SDK on Android through static calls on a Java bridge class, and
 * turns the bridge's callbacks into one Action<bool>. Show stores the caller's callback and pauses
 * BGM. The bridge then reports finish, close or failure by calling the public handlers on this
 * object, whose name Init passes along. OnFinishedAdEventHandler records whether the view counts,
 * and the close or failure handler hands the result to the stored callback once and clears it.
 */
using UnityEngine;
using System;

public class MaioManager : MonoBehaviour 
{

    private static MaioManager _instance;
    private Action<bool> showCallback;

    private bool showResult;

    public static MaioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first use as a GameObject named MaioManager; Awake lets an instance
                // already in the scene claim the slot first.
                _instance = new GameObject("MaioManager").AddComponent<MaioManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void Init(string maioId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        jc.CallStatic("init", maioId, this.gameObject.name);
    }

    //動画広告が視聴可能か確認
    public bool IsReady()
    {
        AndroidJavaClass jc = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
        return jc.CallStatic<bool>("canShow");
    }


    //動画を表示（動画が準備できていない場合は何もしない）
    public void Show(Action<bool> callback)
    {
        if (IsReady())
        {
            // BGM is resumed in OnClosedAdEventHandler, or in OnFailedEventHandler when a show is
            // pending.
            AudioManager.Instance.PauseBgm();

            showCallback = callback;
            showResult = false;

            AndroidJavaClass jc = new AndroidJavaClass("maiounitysample.maiounitylibrary.MaioBridge");
            jc.CallStatic("show");

        }
        else
        {
            Dialog.ShowTitleDialog("動画の読み込みに失敗しました");


            // When no video is ready, the callback runs at once with false, right after the
            // dialog.
            callback(false);
        }

    }

    //AndroidからのCallback
    public void OnFinishedAdEventHandler(string skippedstr)
    {
        Debug.Log("OnFinishedAdEventHandler has been called " + skippedstr);

        // Only an ad that was not skipped counts; Show resets this, so a later close without a
        // finish reports false.
        showResult = !skippedstr.Equals("true", StringComparison.OrdinalIgnoreCase);

    }
    //AndroidからのCallback
    public void OnClosedAdEventHandler(string zoneEid)
    {
        AudioManager.Instance.ResumeBgm();

        // BGM is resumed on every close, but the callback fires at most once per Show.
        if (showCallback != null)
        {
            showCallback(showResult);
            showCallback = null;
        }
    }



    //AndroidからのCallback
    public void OnFailedEventHandler(string reason)
    {
        Debug.Log("OnFailedEventHandler has been called");

        // A failure with no pending show is only logged.
        if (showCallback != null)
        {
            AudioManager.Instance.ResumeBgm();
            Dialog.ShowTitleDialog("動画再生中にエラーが発生しました");

            showCallback(false);
            showCallback = null;
        }
    }



}
