// Stand-in for maio's Android bridge class, reached through AndroidJavaClass by its full name.
// Ready after init; show answers on the next frame through SendMessage to the named object,
// as the Android side would: finished (not skipped, unless a test's own call sets StandInSkipped),
// then closed. Nothing is paid or earned.
using UnityEngine;

namespace maiounitysample.maiounitylibrary
{
    public static class MaioBridge
    {
        static string receiver;
        /// <summary>For tests only: what the finish event says of a skip, or null for none before the close.</summary>
        public static string StandInSkipped = "false";

        public static void init(string mediaId, string gameObjectName)
        {
            receiver = gameObjectName;
            Debug.Log("maio initialized: " + mediaId);
        }

        public static bool canShow() { return receiver != null; }

        public static void show()
        {
            Debug.Log("maio video shown");
            string name = receiver;
            string skipped = StandInSkipped;
            Engine.Later(() =>
            {
                GameObject target = GameObject.Find(name);
                if (skipped != null) target.SendMessage("OnFinishedAdEventHandler", skipped);
                target.SendMessage("OnClosedAdEventHandler", "zone");
            });
        }

        internal static void Reset()
        {
            receiver = null;
            StandInSkipped = "false";
        }
    }
}
