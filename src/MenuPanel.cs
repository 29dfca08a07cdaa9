/*
 * Slides a panel in and out with a position tween. Show activates the object before playing
 * forward, and closing plays in reverse and deactivates the object once the tween's duration has
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuPanel : MonoBehaviour
{
	public Text titleText;
	public Text subText;
	public Image headerIconImage;
	public uTools.uTweenPosition utPosition;
	public GameObject contentNodeObj;
	
	[HideInInspector]
	public bool isInitialized;
	
	public Action OnCloseCallback;

	protected virtual void Awake()
	{

	}

	public void Show()
	{
		gameObject.SetActive(true);
		
		utPosition.Play(uTools.PlayDirection.Forward);
	}

	/// <summary>
	/// 消すボタンを押した時の処理
	/// </summary>
	public void OnCloseButtonClick()
	{
        Hide();
	}

	private void Hide()
	{
		utPosition.Play(uTools.PlayDirection.Reverse);
		
		InstantTimer.Instance.Wait(utPosition.duration, () =>
		{
			gameObject.SetActive(false);
		});

		// The callback runs as soon as the close animation starts, while the panel is still
		// active.
		if (OnCloseCallback != null)
		{
			OnCloseCallback();
		}
	}

}
