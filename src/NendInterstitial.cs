/*
 * Loads a nend interstitial with the Android key and spot id at Start and shows it through the
 * plugin's shared instance; NendAdIds holds that pair for the inspector.
 */
using UnityEngine;
using System;
using NendUnityPlugin.AD;

[Serializable]
public class NendAdIds
{
    public string API_KEY;
    public string SPOT_ID;
}

public class NendInterstitial : MonoBehaviour {
    public NendAdIds iOSNendIds;
    public NendAdIds AnNendIds;


    void Start()
    {

        // Only the Android ids are used.
        NendAdIds ids = AnNendIds;

        NendAdInterstitial.Instance.Load(ids.API_KEY, ids.SPOT_ID);
    }

    public void Show()
    {
        NendAdInterstitial.Instance.Show();
    }
}
