// Stand-in for Unity Ads (UnityEngine.Advertisements): ready after Initialize; Show reports its
// result on the next frame. It is ready and reports Finished unless a test's own call sets
// StandInReady or StandInResult. Nothing is paid or earned.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        /// <summary>For tests only: whether a video is ready, and the result a shown video reports.</summary>
        public static bool StandInReady = true;
        public static ShowResult StandInResult = ShowResult.Finished;

        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("Unity Ads initialized");
        }

        public static bool isReady(string zoneId) { return initialized && StandInReady; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Unity Ads video shown");
            ShowResult result = StandInResult;
            Engine.Later(() => options.resultCallback(result));
        }

        internal static void Reset()
        {
            initialized = false;
            StandInReady = true;
            StandInResult = ShowResult.Finished;
        }
    }
}
