// Stand-in for the nend ad network's Unity plugin: banner, interstitial and native ads. Nothing is
// fetched, paid or earned; each logs what it would show. A native ad's LoadAd fills its view with
// a title made from its spot id and calls its loaded listener.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
        public string apiKey;
        public string spotId;

        void Start() { Debug.Log("nend banner shown: " + spotId); }
        public void Show() { Debug.Log("nend banner Show"); }
        public void Hide() { Debug.Log("nend banner Hide"); }
        public void Resume() { Debug.Log("nend banner Resume"); }
        public void Pause() { Debug.Log("nend banner Pause"); }
    }

    public class NendAdInterstitial
    {
        public static readonly NendAdInterstitial Instance = new NendAdInterstitial();
        string spotId;

        public void Load(string apiKey, string spotId)
        {
            this.spotId = spotId;
            Debug.Log("nend interstitial loaded: " + spotId);
        }
        public void Show() { Debug.Log("nend interstitial shown: " + spotId); }
    }
}

namespace NendUnityPlugin.Common
{
    public static class NendUtils
    {
        public static AD.NendAdBanner GetBannerComponent(string gameObjectName)
        {
            return GameObject.Find(gameObjectName).GetComponent<AD.NendAdBanner>();
        }
    }
}

namespace NendUnityPlugin.AD.Native
{
    public class NendAdNative : MonoBehaviour
    {
        public string spotId;
        public NendAdNativeView view;
        public UnityEvent AdLoaded = new UnityEvent();

        public void LoadAd()
        {
            view.Fill("【PR】nend native ad, spot " + spotId);
            Debug.Log("nend native ad loaded: " + spotId);
            AdLoaded.Invoke();
        }
    }

    public class NendAdNativeView : MonoBehaviour
    {
        public NendAdNativeText titleText;
        string title;
        public bool Loaded { get; private set; }

        internal void Fill(string adTitle)
        {
            title = adTitle;
            Loaded = true;
        }
        public void RenderAd() { titleText.text = title; }
    }

    /// <summary>Shows its text through the UI Text on its object.</summary>
    public class NendAdNativeText : MonoBehaviour
    {
        public string text
        {
            get { return GetComponent<Text>().text; }
            set { GetComponent<Text>().text = value; }
        }
    }
}

namespace NendUnityPlugin.AD.Native.Utils
{
    public static class NendAdLogger
    {
        public enum NendAdLogLevel { DEBUG, INFO, NOTICE, WARN, ERROR }
        public static NendAdLogLevel LogLevel { get; set; }
    }
}
