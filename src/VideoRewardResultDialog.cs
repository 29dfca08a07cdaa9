/*
 * Plays an animated reveal of a video reward. The point text flickers through values from the
 * reward table, then lands on the result the caller already chose, followed by effects and a
 * delayed close button. The close button hands control back through the stored callback and then
 * removes the dialog after its closing tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using uTools;

public class VideoRewardResultDialog : MonoBehaviour {
	public Text titleText;
	public Text resultText;

	public GameObject bgEffect;

	public GameObject closeButton;

	public uTweenScale baseUtScale;
	public uTweenScale textUtScale;
	public uTweenAlpha textUtAlpha;
	public uTweenScale closeButtonUtScale;

	Action buttonClickCallback;

	/// <summary>
	/// The close button and the background effect start hidden, and the coroutine turns them on at
	/// the end, so the close button can't be pressed before the reveal finishes.
	/// </summary>
	public void Show(VideoRewardPointMaster resultMaster, Action callback){
		this.closeButton.SetActive (false);
		this.bgEffect.SetActive (false);

		this.buttonClickCallback = callback;

		this.baseUtScale.Play (PlayDirection.Forward);

		StartCoroutine (this.PlayResultDispEffect (resultMaster));
	}

	IEnumerator PlayResultDispEffect(VideoRewardPointMaster resultMaster){
		var masterList = VideoRewardPointMasterManager.Instance.GetAll ();
		int count = 0;
		int beforeIndex = 0;
		// Thirty visible ticks at 0.1 s each, about 3 seconds. A repeat of the previous index is
		// redrawn without counting or waiting, so no value shows twice in a row, unless the table
		// has only one row.
		while (count < 30) {
			// The sound and text tween restart on every pass, including passes skipped for a
			// repeated index. Because beforeIndex starts at 0, the first tick never shows row 0
			// when the table has more than one row.
			AudioManager.Instance.PlaySe ("count", 1f, 1f);
			this.textUtScale.Reset ();
			this.textUtScale.from = new Vector3 (1f, 0f, 1f);
			this.textUtScale.to = new Vector3 (1f, 1f, 1f);
			this.textUtScale.duration = 0.1f;
			this.textUtScale.easeType = EaseType.linear;
			this.textUtScale.Play (PlayDirection.Forward);
			int randomIndex = UnityEngine.Random.Range (0, masterList.Count);
			if (randomIndex == beforeIndex && masterList.Count > 1) {
				continue;
			}
			this.resultText.text = masterList [randomIndex].pt.ToString ();
			beforeIndex = randomIndex;
			yield return new WaitForSeconds (0.1f);
			count++;
		}

		// The flickering values are only for show; the final number comes from the master passed
		// to Show.
		this.resultText.text = resultMaster.pt.ToString ();
		this.textUtScale.Reset ();
		this.textUtScale.from = new Vector3 (2f, 2f, 2f);
		this.textUtScale.to = new Vector3 (1f, 1f, 1f);
		this.textUtScale.easeType = EaseType.easeOutBounce;
		this.textUtScale.duration = 2f;
		this.textUtScale.Play (PlayDirection.Forward);
		this.textUtAlpha.Play (PlayDirection.Forward);

		yield return new WaitForSeconds (0.5f);

		AudioManager.Instance.PlaySe ("finish", 0.5f, 0.5f);
		AudioManager.Instance.PlaySe ("point", 1f, 1f);

		this.bgEffect.SetActive (true);
		// Waits for the rest of the 2 s tween, 2 − 0.5 = 1.5 s, so the close button appears as the
		// bounce ends.
		yield return new WaitForSeconds (this.textUtScale.duration - 0.5f);

		this.closeButton.SetActive (true);
		this.closeButtonUtScale.Play (PlayDirection.Forward);
	}


	public void OnButtonClick(){
		// The callback runs first. The dialog then scales back and is destroyed after that tween's
		// duration, so the closing animation can finish.
		if(this.buttonClickCallback != null){
			this.buttonClickCallback ();
		}

		this.baseUtScale.Play (PlayDirection.Reverse);
		Destroy (this.gameObject, this.baseUtScale.duration);
	}
}
