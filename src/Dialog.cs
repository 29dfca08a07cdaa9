/*
 * Every overload fills in its defaults and ends in Show. Select dialogs carry two labels and the
 * normal and title dialogs carry one, taken from Define when they are not given. The callback is
 * true only when button number 1 was pressed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Opens a DefaultDialog; the callback gets true for the first button.
/// </summary>
public static class Dialog
{
	public static void ShowSelectDialog(string body, Action<bool> callback)
	{
		ShowSelectDialog(string.Empty, body, callback);
	}

	public static void ShowSelectDialog(string title, string body, Action<bool> callback)
	{
		ShowSelectDialog(title, body, Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, callback);
	}

	public static void ShowSelectDialog(string title, string body, string yesLabel, string noLabel, Action<bool> callback)
	{
		Show(title, body, new List<string> { yesLabel, noLabel }, callback);
	}

	public static void ShowNormalDialog(string title, string body, Action<bool> callback = null)
	{
		Show(title, body, new List<string> { Define.NORMAL_DIALOG_SELECT_TEXT_1 }, callback);
	}

	public static void ShowTitleDialog(string title, Action<bool> callback = null)
	{
		// A title dialog is a normal dialog with an empty body.
		ShowNormalDialog(title, string.Empty, callback);
	}

	static void Show(string title, string body, List<string> buttonTitleList, Action<bool> callback)
	{
		DefaultDialog dialog = DefaultDialog.createInstance();
		dialog.SetData(title, body, buttonTitleList);
		dialog.Show((int buttonNo) => {
			// A null callback is allowed; the dialog still opens and its answer is dropped.
			if (callback != null) {
				callback(buttonNo == 1);
			}
		});
	}
}
