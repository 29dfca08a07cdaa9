using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Lazy singleton that captures the screen into persistentDataPath and hands on the file's path
/// once the file is written.
/// </summary>
public class ScreenShot : MonoBehaviour
{
	private const string FILE_NAME = "screenshot.png";

	private static ScreenShot _instance;
	public static ScreenShot Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("ScreenShot").AddComponent<ScreenShot>();
			}
			return _instance;
		}
	}

	public void Take(Action<string> callback)
	{
		string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
		File.Delete(path);
		Application.CaptureScreenshot(FILE_NAME);
		StartCoroutine(WaitFile(path, callback));
	}

	private IEnumerator WaitFile(string path, Action<string> callback)
	{
		while (!File.Exists(path)) {
			yield return null;
		}
		callback(path);
	}
}
