using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lazy singleton kept across scenes that runs an action after a wait.
/// </summary>
public class InstantTimer : MonoBehaviour
{
	private static InstantTimer _instance;
	public static InstantTimer Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("InstantTimer").AddComponent<InstantTimer>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public void Wait(float sec, Action action)
	{
		StartCoroutine(Delay(sec, action));
	}

	private IEnumerator Delay(float sec, Action action)
	{
		yield return new WaitForSeconds(sec);
		action();
	}
}
