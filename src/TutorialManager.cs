/*
 * Shows one-time tutorial sequences. Each known key maps to a fixed list of title-and-body dialogs
 * shown one after another, and a PlayerPrefs flag per key keeps that sequence from showing again.
 * The callback receives true after the last dialog is closed, or false at once when the key was
 * already shown or is not known.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialDialogData
{
	public string title;
	public string body;
}

public class TutorialManager : MonoBehaviour
{
	const string TUTORIAL_FLAG_SAVE_KEY = "TUTORIAL_FLAG_SAVE_KEY";

	public static void Show (string key, Action<bool> callback = null)
	{
		// An already shown key reports false and shows nothing.
		if (GetTutorialFlag (key) == true) {
			if (callback != null) {
				callback (false);
			}
		} else {
			List<TutorialDialogData> tutorialDialoglist = new List<TutorialDialogData> ();

			switch (key) {
			case "init":
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "あなたの柴犬を\n育てましょう",
					body = "お世話はとっても簡単です。\n" +
					"ときどきエサをやり、\n" +
					"さんぽに行くだけです。\n\n" +
					"柴犬は毎日少しずつ\n" +
					"大きくなります。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "さっそくエサを\nあげてみましょう",
					body = "柴犬は少し\n" +
					"おなかが減っているようです。\n\n" +
					"満腹になるまで\n" +
					"エサをあげてみましょう。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "【操作方法】",
					body = "画面下の「エサ」ボタンを\n" +
					"何度か押してみてください。"
				});
				break;
			case "walk":
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "満腹になりましたね！",
					body = "少なくとも４日に一度は\n" +
					"ごはんをあげましょう。\n" +
					"すくすく成長しますよ。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "次はさんぽに行きましょう",
					body = "柴犬は少し\n" +
					"ストレスが溜まっているようです。\n\n" +
					"さんぽに連れて行って\n" +
					"あげましょう。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "【操作方法】",
					body = "画面下の「さんぽ」ボタンを\n押してみてください。"
				});
				break;
			case "shop":
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "ストレスがなくなりましたね！",
					body = "少なくとも一週間に一度は\n" +
					"さんぽに行ってあげましょう。\n\n" +
					"お世話をしないと柴犬が\n" +
					"痩せてしまいますよ。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "最後にショップに\n行ってみましょう",
					body = "さんぽ中に入手したポイントを\n" +
					"使ってお買い物ができます。" +
					"\n\nショップに行ってみましょう。"
				});
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "【操作方法】",
					body = "画面下の「ショップ」ボタンを\n" +
					"押してみてください。"
				});
				break;
			case "collection":
				tutorialDialoglist.Add (new TutorialDialogData () {
					title = "これはおとし物です",
					body = "さんぽ中に見つけた\n" +
					"おとし物を見られます。" +
					"\n\nたくさん集めると\nいいことがあるかも？"
				});
				break;
			// An unknown key reports false and sets no flag, so it stays unshown.
			default:
				if (callback != null) {
					callback (false);
				}
				return;
			}

			// The flag is saved before the first dialog opens, so leaving partway through still
			// counts the sequence as shown.
			SetTutorialFlag (key);

			ShowTutorial (tutorialDialoglist, delegate {
				if (callback != null) {
					callback (true);
				}
			});
		}
	}

	/// <summary>
	/// Consumes the list: each call removes and shows the first entry, then calls itself from that
	/// dialog's close callback, so the dialogs appear strictly in order. With three entries, the
	/// callback runs after the third dialog closes; an empty list runs it immediately.
	/// </summary>
	static void ShowTutorial (List<TutorialDialogData> dataList, Action callback)
	{
		if (dataList.Count < 1) {
			callback ();
			return;
		}
		var data = dataList [0];
		dataList.RemoveAt (0);
		Dialog.ShowNormalDialog (data.title, data.body, delegate(bool result) {
			ShowTutorial (dataList, callback);
		});
	}

	static bool GetTutorialFlag (string key)
	{
		return PlayerPrefs.GetInt (GetTutorialFlagSaveKey (key), 0) == 1;
	}

	static void SetTutorialFlag (string key, bool value = true)
	{
		int num = value ? 1 : 0;
		PlayerPrefs.SetInt (GetTutorialFlagSaveKey (key), num);
		PlayerPrefs.Save ();
	}

	static string GetTutorialFlagSaveKey (string key)
	{
		// The key follows an underscore, so "walk" is stored as TUTORIAL_FLAG_SAVE_KEY_walk.
		return TUTORIAL_FLAG_SAVE_KEY + "_" + key;
	}
}
