/*
 * Builds a dialog with a list of buttons from a prefab. createInstance loads and instantiates it,
 * SetData creates one button per title, and Show plays the opening scale tween and stores the
 * callback. A click plays the tween in reverse, waits for its duration, passes the button number
 * to the callback and destroys the dialog. SetData must run before Show so the buttons exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuDialog : MonoBehaviour
{
    public GameObject buttonPrefab;
    public GameObject buttonParentObj;
    public Text titleText;
    public GameObject closeButton;
    
    public uTools.uTweenScale utScale;
    
    private Action<int> buttonClickCallback;
    private List<GameObject> buttonObjList = new List<GameObject>();
    
    private static string prefabPath = "Prefab/MenuDialog";
    public static MenuDialog createInstance()
    {
        GameObject prefab = Resources.Load(prefabPath) as GameObject;
        GameObject obj = Instantiate(prefab);
        return obj.GetComponent<MenuDialog>();
    }
    
    public void SetData(string title, List<string> buttonTitleList, bool isCanClose = true)
    {
        titleText.text = title;
        
        // Buttons are spaced 120 apart and centred on 0. For example, three titles give y of -120,
        // 0 and 120, so the first title is lowest.
        float y = -((buttonTitleList.Count-1) * 60);
        
        const float buttonInterval = 120f;
        
        int i = 1;
        foreach(string buttonTitle in buttonTitleList)
        {
            GameObject button = Instantiate (buttonPrefab);
            // The position is set while the button has no parent, and SetParent with false keeps
            // these values as the local offset under buttonParentObj.
            button.GetComponent<Transform>().position = new Vector2(0, y);
            button.transform.SetParent (buttonParentObj.transform, false);
            button.GetComponentInChildren<Text> ().text = buttonTitle;
            
            // The name holds the button's 1-based number, and the listener parses it back, so
            // renaming a button changes the number it reports.
            button.name = i.ToString();
            button.GetComponent<Button> ().onClick.AddListener (delegate
            {
                OnButtonClick (int.Parse(button.name));
            });
            
            y += buttonInterval;
            i++;
            buttonObjList.Add(button);
        }
        
        closeButton.SetActive(isCanClose);
    }
    
    public List<GameObject> GetButtonObjList()
    {
        return buttonObjList;
    }

    public void Show(Action<int> callback)
    {
        utScale.Play(uTools.PlayDirection.Forward);
        
        buttonClickCallback = callback;
    }

    /// <summary>
    /// Called without an argument, it reports 0, which no title button uses because their numbers
    /// start at 1.
    /// </summary>
    public void OnButtonClick(int buttonNo = 0)
    {
        utScale.Play(uTools.PlayDirection.Reverse);
        
        StartCoroutine(Delay(utScale.duration, () => {
            if (buttonClickCallback != null) {
                buttonClickCallback(buttonNo);
            }
            
            Destroy (this.gameObject);
        }));
    }
    
    private IEnumerator Delay(float sec, Action callback)
    {
        yield return new WaitForSeconds(sec);
        
        callback();
    }

    public void SetButtonTween(int buttonIndex)
    {
        // Takes a 0-based index into buttonObjList, unlike the 1-based numbers sent to the
        // callback. An out-of-range index is ignored.
        if (buttonIndex < 0 || buttonIndex >= buttonObjList.Count)
        {
            return;
        }
        
        GameObject buttonObj = buttonObjList[buttonIndex];
        
        uTools.uTweenScale uts = buttonObj.AddComponent<uTools.uTweenScale>();
        uts.duration = 0.5f;
        // Pulses the button between 102% and 100% scale, back and forth for as long as the dialog
        // lives.
        uts.from = new Vector3(1.02f, 1.02f, 1f);
        uts.to = new Vector3(1f, 1f, 1f);
        uts.easeType = uTools.EaseType.easeInQuad;
        uts.loopStyle = uTools.LoopStyle.PingPong;
    }
}
