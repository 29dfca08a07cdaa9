using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ButtonManager : MonoBehaviour {

    const string MENU_AVAILABLE_SAVE_KEY = "MENU_AVAILABLE_SAVE_KEY";

    public GameObject menuPanel;
    // ボタンの表示・非表示
    public List<uTools.uTweenAlpha> menuPanelUTList;
    public Text bgmConfigButtonText;
    public GameObject nameInputPanelPrefab;
    public GameObject parentCanvas;
    
    public GameObject nameButton;
    public GameObject watchButton;

    // 各系統のマネージャクラス
    Player player;
    AppManager appManager;


    void Start () {
        appManager = FindObjectOfType<AppManager> ();

        UpdateBgmConfigButtonText ();
        menuPanel.SetActive (false);
    }

    /*　外部から呼ばれる　*/
    public void OnButtonInput (string buttonName) {
        if (appManager.state != AppManager.STATE.NORMAL) {
            return;
        }

        // シーン側
        switch (buttonName) {
        case "walk":
            FindObjectOfType<WalkManager>().OnWalkButtonClick();
            break;
        case "collection":
            FindObjectOfType<ItemManager> ().ShowItemMenuPanel ();
            break;
        case "shop":
        case "point":
            FindObjectOfType<ShopManager> ().ShowMenuPanel ();
            break;
        case "picture":
            CloseMenuPanel ();
            Action func = () => {
                appManager.state = AppManager.STATE.PICTURE;
            };
            // 撮影
            InstantTimer.Instance.Wait(menuPanelUTList [0].duration, func);
            break;
        case "food":
            FindObjectOfType<FoodManager> ().PostFood ();
            break;
        case "reset":
            Dialog.ShowSelectDialog("現在の柴犬とお別れして\n新しい柴犬を育てます。\n本当によろしいですか？\n\n（ポイント・コレクション・ショップで購入したものは残ります）",
                (bool result) => {
                    if(result){
                        appManager.state = AppManager.STATE.RESET;
                    }
                }
            );
            break;
        case "name":
            CloseMenuPanel ();
            GameObject ret = Instantiate (nameInputPanelPrefab);
            ret.transform.SetParent (parentCanvas.transform, false);
            break;
        case "watch":
            GoogleAnalytics.Send("/Menu/" + buttonName);
            CloseMenuPanel ();
            appManager.SetWatchMode (true);
            break;
        case "watch_end":
            appManager.SetWatchMode (false);
            break;
        case "menu":
            menuPanel.SetActive (true);
            UpdateMenuButtonState();
            foreach (uTools.uTweenAlpha ut in menuPanelUTList) {
                ut.Play (uTools.PlayDirection.Forward);
            }
            break;
        case "menu_close":
            CloseMenuPanel ();
            FindObjectOfType<AdManager> ().ShowInst (AdManager.AdPattern.settingPanelClose);
            break;
        case "other_apps":
            GoogleAnalytics.Send("/Menu/" + buttonName);
            Application.OpenURL("http://myappnotice.dorsatix.top/redirect_otherapps?appid=shibainu&osname=android&version=2.2");
            break;
        case "bgm":
            FindObjectOfType<BgmManager> ().ProgressCurrentBgmId ();
            FindObjectOfType<BgmManager> ().PlayCurrentBgm ();
            UpdateBgmConfigButtonText ();
            break;
        case "review":
            // プラットフォーム別のURL起動（レビューもよしなにショートカットしてくれる）
            string appURL = string.Empty;
            #if UNITY_IPHONE
            appURL = "itms-apps://itunes.apple.com/app/id1116467838";
            #elif UNITY_ANDROID
            appURL = "https://play.google.com/store/apps/details?id=jp.co.garverel.shibainu";
            #endif
            Application.OpenURL(appURL);
            break;
        default:
            break;
        }
    }

    /*　プライベートメソッド　*/

    void CloseMenuPanel () {
        foreach (uTools.uTweenAlpha ut in menuPanelUTList) {
            ut.Play (uTools.PlayDirection.Reverse);
        }

        Action changeIM = () => {
            menuPanel.SetActive (false);
        };
        InstantTimer.Instance.Wait(menuPanelUTList [0].duration, changeIM);
    }

    void UpdateBgmConfigButtonText()
    {
        string buttonText = "BGM:" + FindObjectOfType<BgmManager>().GetCurrentBgmName();
        bgmConfigButtonText.text = buttonText;
    }

    void UpdateMenuButtonState()
    {
        // メニュー系のセーブデータがあるボタンのオン・オフ
        nameButton.SetActive(IsAvilableMenu("menu_name"));
        watchButton.SetActive(IsAvilableMenu("menu_watch"));
    }

    // メニュー系ボタンは使用可能かどうか
    bool IsAvilableMenu(string menu)
    {
        return (PlayerPrefs.GetInt(GetAvilableMenuSaveKey(menu), 0) == 1);
    }

    // メニュー系は使用可能に変更
    public void SetAvilableMenu(string menu)
    {
        PlayerPrefs.SetInt(GetAvilableMenuSaveKey(menu), 1);
        PlayerPrefs.Save();
    }

    // メニュー系の使用可能フラグセーブキー
    string GetAvilableMenuSaveKey(string menu)
    {
        return MENU_AVAILABLE_SAVE_KEY + "_" + menu;
    }

}
