// Stand-in for maio's Android bridge class, reached through AndroidJavaClass by its full name.
// Ready after init; show answers on the next frame through SendMessage to the named object,
// as the Android side would: finished, then closed. Nothing is paid or earned.
using UnityEngine;

namespace maiounitysample.maiounitylibrary
{
    public static class MaioBridge
    {
        static string receiver;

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
            Engine.Later(() =>
            {
                GameObject target = GameObject.Find(name);
                target.SendMessage("OnFinishedAdEventHandler", "false");
                target.SendMessage("OnClosedAdEventHandler", "zone");
            });
        }

        internal static void Reset() { receiver = null; }
    }
}
