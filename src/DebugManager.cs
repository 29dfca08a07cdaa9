/*
 * Draws an on-screen debug menu of stacked buttons for clearing prefs, changing the point balance
 * and scheduling a test notification. With DebugMode false, Start destroys the object, so the menu
 * appears only when the field is set to true.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{
	bool DebugMode = false;
	void Start () {
		if (DebugMode) {
			
		} else {
			Destroy (gameObject);
		}
	}
	public void OnGUI()
	{
		if (DebugMode) {
			int x = 10;
			int y = 10;	// 開始Y座標
			int height = Screen.height / 25;				// ボタンの高さ
			int space = 2;								// ボタン間の間隔
			// Each button sits controlSpace below the previous one, with n counting rows. On a
			// screen 1000 pixels high that gives 40-pixel buttons at y = 10, 52, 94 and so on.
			int controlSpace = height + space;				// Y座標の移動距離
			int width = Screen.width / 3;					// ボタンの幅
			
			int n = 0;
			
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "All Reset")) {
				PlayerPrefs.DeleteAll ();
				Application.LoadLevel (Application.loadedLevelName);
			}
			n++;
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "Point add")) {
				GameMoney.Add (new decimal (500));
			}
			n++;
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "Point x 2")) {
				// Adding the current balance to itself doubles it.
				GameMoney.Add (GameMoney.Get ());
			}
			n++;
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "Point Reset")) {
				GameMoney.Set (new decimal (0));
			}
      n++;
      if (GUI.Button(new Rect(x, y + n * controlSpace, width, height), "Clear Walk Time")) {
      }
      n++;
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "Set Notification")) {
				Notification.ResetAllLocalNotifications ();
				Notification.RegisterLocalNotification (1, 10, "テストだわん");
			}
			n++;
			if (GUI.Button (new Rect (x, y + n * controlSpace, width, height), "Hide")) {
				DebugMode = false;
			}
		}
	}
}
