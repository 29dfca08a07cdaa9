/*
 * A pop-up dialog spawned from a Resources prefab. SetData fills the title, the body and one
 * button per label, and Show plays the opening scale tween and stores the callback. A click plays
 * the tween in reverse and waits for its duration. It then passes the button number to the
 * callback and destroys the dialog.
 */
using UnityEngine;
using uTools;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class DefaultDialog : MonoBehaviour {
  public GameObject buttonPrefab;
  public GameObject buttonParentObj;
  public Text titleText;
  public Text bodyText;
  public uTweenScale utScale;
  
  
  private Action<int> buttonClickCallback;
  private bool isClicked;

  static private string prefabPath = "Prefab/DefaultDialog";
  private List<GameObject> buttonObjList = new List<GameObject>();

  public static DefaultDialog createInstance() {
    GameObject prefab = (GameObject)Resources.Load(prefabPath);
    GameObject obj = Instantiate(prefab);
    return obj.GetComponent<DefaultDialog>();
  }

  /// <summary>
  /// An empty title or body hides its text object instead of leaving a blank gap.
  /// </summary>
  public void SetData(string title, string body, List<string> buttonTitleList) {
    titleText.text = title;
    if (title == string.Empty) {
      titleText.gameObject.SetActive(false);
    }
    bodyText.text = body;
    if (body == string.Empty) {
      bodyText.gameObject.SetActive(false);
    }
    // Buttons are created in reverse label order and named by their 1-based number. For labels A,
    // B, C the children are C "3", B "2", A "1". The click handler parses that name back, so label
    // A always reports 1.
    for (int i = 0; i < buttonTitleList.Count; i++) {
      var listIndex = buttonTitleList.Count - i - 1;
      var buttonNo = buttonTitleList.Count - i;
      GameObject button = Instantiate(buttonPrefab);
      button.transform.SetParent(buttonParentObj.transform, false);
      button.GetComponentInChildren<Text>().text = buttonTitleList[listIndex];
      button.name = buttonNo.ToString();
      button.GetComponent<Button>().onClick.AddListener(() => {
        OnButtonClick(int.Parse(button.name));
      });
      buttonObjList.Add(button);
    }
  }

  public void Show(Action<int> callback) {
    utScale.Play(PlayDirection.Forward);
    buttonClickCallback = callback;
  }

  public void OnButtonClick(int buttonNo = 0) {
    // Only the first click counts, so a second tap during the closing tween does nothing.
    if (isClicked) {
      return;
    }
    isClicked = true;
    utScale.Play(PlayDirection.Reverse);
    StartCoroutine(Delay(utScale.duration, () => {
      if (buttonClickCallback != null) {
        buttonClickCallback(buttonNo);
      }
      Destroy(gameObject);
    }));
  }
  private IEnumerator Delay(float sec, Action callback) {
    yield return new WaitForSeconds(sec);
    callback();
  }
  /// <summary>
  /// The index counts in creation order, so index 0 is the last label, and an out-of-range index is
  /// ignored. The added tween pulses the button between 102% and 100% scale.
  /// </summary>
  public void SetButtonTween(int buttonIndex) {
    if (buttonIndex < 0 || buttonIndex >= buttonObjList.Count) {
      return;
    }
    GameObject buttonObj = buttonObjList[buttonIndex];
    uTweenScale scale = buttonObj.AddComponent<uTweenScale>();
    scale.duration = 0.5f;
    scale.from = new Vector3(1.02f, 1.02f, 1);
    scale.to = new Vector3(1.0f, 1.0f, 1);
    scale.easeType = EaseType.easeInQuad;
    scale.loopStyle = LoopStyle.PingPong;
  }
}
