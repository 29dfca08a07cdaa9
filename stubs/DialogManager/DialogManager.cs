// Stand-in for the native OS dialog plugin: the dialog is logged and closes with its first button.
using System;
using UnityEngine;

public class DialogManager
{
    public static readonly DialogManager Instance = new DialogManager();
    string okLabel = "OK";

    public void SetLabel(string decide, string cancel, string close) { okLabel = decide; }

    public void ShowSubmitDialog(string message, Action<bool> callback)
    {
        Debug.Log("DialogManager: " + message + " [" + okLabel + "]");
        callback(true);
    }
}
