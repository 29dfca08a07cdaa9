// Stand-in for the analytics plugin: each page sent is logged.
using UnityEngine;

public static class GoogleAnalytics
{
    public static void Send(string page) { Debug.Log("GoogleAnalytics: " + page); }
}
