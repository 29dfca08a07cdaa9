// Stand-in for the native share plugin: what would be shared is logged.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string text, string url, string imagePath)
    {
        Debug.Log("Share: " + text + " image: " + imagePath);
    }
}
