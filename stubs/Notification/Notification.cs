// Stand-in for the device's local notifications plugin: notifications are kept in a list and logged.
using System.Collections.Generic;
using UnityEngine;

public static class Notification
{
    public static readonly List<string> Registered = new List<string>();

    public static void ResetAllLocalNotifications() { Registered.Clear(); }

    public static void RegisterLocalNotification(int tag, double seconds, string message)
    {
        Registered.Add(message);
        Debug.Log("Notification " + tag + " in " + (long)seconds + "s: " + message);
    }
}
