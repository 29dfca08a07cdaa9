/*
 * Moves a player's data between devices through a web service. AddData asks for confirmation, then
 * requests a transfer code, sending the player's name and a short user ID kept in PlayerPrefs.
 * GetData sends an entered code, renames the player from the response, and reloads the current
 * scene. Both requests go through the GetJson coroutine. It hands its callback the response text,
 * or an empty string when the request failed or the body does not look like JSON.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 機種変更コードマネージャー
/// </summary>
public class DataTransferManager : MonoBehaviour {

  public GameObject codeInputPanelPrefab;
  public GameObject parentCanvas;
  /// <summary>
  /// Returns the first five of the 32 hex digits of a new GUID. It is created and saved on the
  /// first call and read back afterwards, so it stays fixed until PlayerPrefs is cleared.
  /// </summary>
  private string GetUserId() {
    string id = PlayerPrefs.GetString(USER_ID_SAVE_KEY, string.Empty);
    if (id == string.Empty) {
      id = Guid.NewGuid().ToString("N").Substring(0, 5);
      PlayerPrefs.SetString(USER_ID_SAVE_KEY, id);
    }
    return id;
  }
  private const string USER_ID_SAVE_KEY = "USER_ID_SAVE_KEY";
  /// <summary>
  /// 機種変更コードの生成
  /// </summary>
  public void AddData() {
    bool isLangJa = (Application.systemLanguage == SystemLanguage.Japanese);
    string title = isLangJa ? "これは、機種変更等の前に一時的にデータを保存しておき、後から別の端末で復元するための機能です。\nデータを保存し、機種変更コードを発行しますか？" : "Do you want to save your current data and get save-code?";
    Dialog.ShowSelectDialog(title, (dialogResult) => {
      if (!dialogResult) {
        return;
      }
      string url = Define.DATA_TRANSFER_ADD_URL;
      // The name is URL-escaped because it can hold spaces or non-ASCII characters. The base URL
      // already carries a query string, so each parameter is appended with "&".
      url += "&name=" + WWW.EscapeURL(GameObject.FindObjectOfType<Player>().GetPlayerName());
      url += "&user_id=" + GetUserId();
      Debug.Log(url);
      StartCoroutine(GetJson(url, (string resultText) => {
        // An empty string is the only failure signal from GetJson, whether from a network error or
        // from a non-JSON body.
        if (resultText != string.Empty) {
          DataTransferAddResult result = JsonMapper.ToObject<DataTransferAddResult>(resultText);
          Dialog.ShowNormalDialog(result.title, result.text);
        } else {
          Dialog.ShowTitleDialog(isLangJa ? "エラーが発生しました" : "An error has occured.");
        }
      }));
    });
  }
  /// <summary>
  /// 機種変更コードの受取を開始
  /// </summary>
  public void StartGetData() {
    GameObject codePanel = GameObject.Instantiate(codeInputPanelPrefab);
    codePanel.transform.SetParent(parentCanvas.transform, false);
  }
  /// <summary>
  /// 機種変更コードを受け取ってゲームデータを復元する
  /// </summary>
  /// <param name="code">機種変更コード</param>
  public void GetData(string code) {
    bool isLangJa = (Application.systemLanguage == SystemLanguage.Japanese);
    string url = Define.DATA_TRANSFER_GET_URL;
    url += "&code=" + code;
    StartCoroutine(GetJson(url, (string resultText) => {
      if (resultText != string.Empty) {
        DataTransferGetResult result = JsonMapper.ToObject<DataTransferGetResult>(resultText);
        string body = result.name + "\n" + result.date_text;
        GameObject.FindObjectOfType<Player>().SetPlayerName(result.name);
        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
        // Whichever way the dialog closes, the callback ignores dialogResult and reloads the
        // current scene.
        DialogManager.Instance.ShowSubmitDialog(isLangJa ? "機種変更コードの入力に成功しました。データを復元します。" : "Your data was successfully restored.", (dialogResult) => {
          Application.LoadLevel(Application.loadedLevelName);
        });
      } else {
        Dialog.ShowTitleDialog(isLangJa ? "機種変更コードの入力に失敗しました。機種変更コードを再入力してください。" : "An error has occured.");
      }
    }));
  }
  /// <summary>
  /// JSON取得
  /// </summary>
  /// <param name="url">URL</param>
  private IEnumerator GetJson(string url, Action<string> callback) {
    WWW www = new WWW(url);
    yield return www;
    // 正常取得
    if (www.error == null && IsJson(www.text)) {
      callback(www.text);
    // エラー時
    } else {
      Debug.Log(www.error);
      callback(string.Empty);
    }
  }
  /// <summary>
  /// テキストがJSONか判定する
  /// </summary>
  private bool IsJson(string input) {
    // For example, " {\"a\":1}\n" trims to a braced string and passes, "[1,2]" passes and "ok"
    // fails. Because && binds tighter than ||, either matching bracket pair is enough.
    input = input.Trim();
    return input.StartsWith("{") && input.EndsWith("}") || input.StartsWith("[") && input.EndsWith("]");
  }
}
[Serializable]
public class DataTransferAddResult {
  public string title;
  public string text;
  public string code;
}
[Serializable]
public class DataTransferGetResult {
  public string date_text;
  public string name;
}
