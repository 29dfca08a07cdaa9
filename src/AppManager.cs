using System;
using UnityEngine;
using UnityEngine.UI;

public class AppManager : MonoBehaviour
{
    public enum STATE
    {
        NONE,
        NEW,
        NEW_WAITING,
        START,
        RESUME,
        NORMAL,
        WAITING,
        CANT_UPDATE_WAITING,
        PICTURE,
        RESET,
        WALK,
    }
    public STATE state { get; set; }

    float AD_SHOW_INTERVAL_SEC = 60.0f;
    const string GAME_START_DATE_SAVE_KEY = "GAME_START_DATE_SAVE_KEY";
    string firstBootFlagSaveKey = "firstBootFlag";

    public GameObject nativeAdCanvas;
    public GameObject buttons;
    public GameObject texts;
    public GameObject watchEndButton;

    public Text dayText;
    GrowManager growManager;
    StressManager stressManager;
    FoodManager foodManager;
    Player playerClass;
    AdManager adManager;

    float updateIntervalCount = 0;
    bool isWatchMode = false;


    void Awake () {
        // FPS
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // 各種Managerクラスの参照
        growManager = FindObjectOfType<GrowManager> ();
        stressManager = FindObjectOfType<StressManager> ();
        foodManager = FindObjectOfType<FoodManager> ();
        playerClass = FindObjectOfType<Player> ();
        adManager  = FindObjectOfType<AdManager> ();
    }
    void Start () {
        if (PlayerPrefs.GetInt (firstBootFlagSaveKey) != 1) {
            PlayerPrefs.SetInt (firstBootFlagSaveKey, 1);
            InitNewGame ();
            UpdateTextsAndPlayerScale ();
            ShowNewDialog ();
            state = STATE.NEW;
            GoogleAnalytics.Send("/Init/");
        } else {
            state = STATE.START;
            GoogleAnalytics.Send("/Boot/Day" + GetDay().ToString());
        }
        FindObjectOfType<BgmManager>().PlayCurrentBgm();

    }

    /*　Update　*/

    void Update () {

        // NORMALの時だけタイマーを動かす
        if (state != STATE.NORMAL)
        {
            updateIntervalCount = 0;
        }

        switch (state) {
        case STATE.NEW:
            state = STATE.NORMAL;
            break;
        case STATE.START:
        case STATE.RESUME:
            Notification.ResetAllLocalNotifications();
            // プレイヤーの大きさを変更し、お留守番データをダイアログ表示
            growManager.SetPlayerScaleAndDispDialog ();
            
            if (state == STATE.START)
            {
                // アプリ初回起動時だけサーバーお知らせをチェック
                ServerNotice.Instance.CheckServerNotice((bool result) => {
                    // OfferWallに上書きされない時だけ表示
                    if (!result)
                    {
                        // 広告表示（ボーナス無しなので一瞬で消せるインステ広告）
                        adManager.ShowDilaogAd(100);
                    }
                });
            }

            // それぞれのテキストを最新情報に更新
            UpdateTextsAndPlayerScale ();
            state = STATE.NORMAL;
            break;
        case STATE.NORMAL:
            //戻るボタンもしくはESCキーを押したことが分かる
            if (Input.GetKey(KeyCode.Escape))
            {
                state = STATE.WAITING;
                Dialog.ShowSelectDialog("アプリケーションを終了しますか？", (bool result) => {
                    state = STATE.NORMAL;
                    if (result)
                    {
                        // 通知登録をして終了
                        _registerLocalNotifications();
                        Application.Quit();
                    }
                });
            }
            break;
        case STATE.PICTURE:
            state = STATE.WAITING;
            _takePicture ();
            break;
        case STATE.RESET:

            // 各種セーブデータを削除
            PlayerPrefs.SetInt (firstBootFlagSaveKey, 0);
            InitNewGame ();
            // 起動時にSTARTまで行かないので、リザルトボタンを押して遷移したらフラグもう一回たてる
            state = STATE.CANT_UPDATE_WAITING;

			GoogleAnalytics.Send("/Reset/");

            // リザルトボタンに関してはシーンロード
            Application.LoadLevel (Application.loadedLevel);
            break;
        case STATE.WAITING:
            break;
        case STATE.CANT_UPDATE_WAITING:
            break;
        }
    }

    void InitNewGame () {
        // ゲーム開始日を保存
        TimeManager.updateLastSaveDate (GAME_START_DATE_SAVE_KEY);
        // 各種Managerの初期化メソッドを呼ぶ（各初期化メソッド内も確認する）
        growManager.Initialize ();
        stressManager.Initialize ();
        foodManager.Initialize ();
        FindObjectOfType<WalkManager>().ResetLastWalkData();
        // 初期プレイヤー名
        playerClass.SetPlayerName (Define.DEFAULA_PLAYE_NAME);
    }

    void ShowNewDialog () {
        TutorialManager.Show("init");
        state = STATE.NORMAL;
    }

    void UpdateTextsAndPlayerScale () {
        UpdateDayText ();
        stressManager.updateStressText ();
        foodManager.updateFoodText ();
        growManager.UpdateSizeText ();
        growManager.UpdatePlayerScale ();
    }

    void UpdateDayText () {
        dayText.text = GetDay () + "日目";
    }

    int GetDay () {
        double diffInSecond = TimeManager.getPassedSecFromLastSaveDate (GAME_START_DATE_SAVE_KEY);
        int dayInt = (int)(diffInSecond / 60 / 60 / 24) + 1;
        return dayInt;
    }

    public bool ShowReviewDialog()
    {
        // レビューお願いダイアログフラグ
        string reviewFlagName = "reviewFlag";
        if (PlayerPrefs.GetInt (reviewFlagName) != 0)
        {
            return false;
        }
        // 7日以上柴犬を育てていたら
        if (GetDay() < 7)
        {
            return false;
        }
        // 50%の確率で
        if (UnityEngine.Random.Range (0, 2) != 0)
        {
            return false;
        }

        Dialog.ShowSelectDialog(Define.REVIEW_DIALOG_TITLE, Define.REVIEW_DIALOG_BODY, Define.REVIEW_DIALOG_SELECT_TEXT_1, Define.REVIEW_DIALOG_SELECT_TEXT_2,
            (bool result) => {
                PlayerPrefs.SetInt (reviewFlagName, 1);
                if (result){

                    // プラットフォーム別のURL起動（レビューもよしなにショートカットしてくれる）
                    string appURL = string.Empty;
                    #if UNITY_IPHONE
                    appURL = "itms-apps://itunes.apple.com/app/id1116467838";
                    #elif UNITY_ANDROID
                    appURL = "https://play.google.com/store/apps/details?id=jp.co.garverel.shibainu";
                    #endif
                    Application.OpenURL(appURL);
                    GoogleAnalytics.Send("/Review/Yes");
                }
                else
                {
                    GoogleAnalytics.Send("/Review/No");
                }
            }
        );
        return true;
    }

    /*　デリゲート　*/

    void OnApplicationPause (bool pauseStatus) {
        Debug.Log ("OnApplicationPause:" + pauseStatus);
        if (pauseStatus) {
            _registerLocalNotifications ();
        } else {
            // WALKなどの時にはstateを変えない
            if (state == AppManager.STATE.NORMAL)
            {
                state = STATE.RESUME;
            }
        }
    }

    /*　プライベートメソッド　*/

    void _takePicture () {
        // ボタンを非表示にしてスクショし、ボタンを再表示
        buttons.SetActive (false);
        nativeAdCanvas.SetActive (false);
        ScreenShot.Instance.Take(
            (string imagePath) => {
                buttons.SetActive (true);
                nativeAdCanvas.SetActive (true);

                String playerName = FindObjectOfType<Player>().GetPlayerName ();
                String moji = "うちの[p1]がここまで大きくなりました。\n[iPhone] https://itunes.apple.com/jp/app/id1116467838\n[Android] https://play.google.com/store/apps/details?id=jp.co.garverel.shibainu";
                moji = moji.Replace ("[p1]", playerName);
                SocialConnector.Share (moji, string.Empty, imagePath);

                state = STATE.NORMAL;
            }
        );
    }

    void _registerLocalNotifications () {
        // アプリを終了したらLocalNotificationに通知を登録する
        // プレイヤネームを取得
        String playerName = playerClass.GetPlayerName ();
        
        // 念のためいったん全通知を削除
        Notification.ResetAllLocalNotifications();
        // 各種お知らせを順次登録
        int tag =0;
        double triggerSec = 0.0f;
        string withoutInput = string.Empty;
        
        triggerSec = 24.0f * 3600.0f;
        withoutInput = playerName + "が少しさんぽに行きたがっているようです。";
        Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        triggerSec = 36.0f * 3600.0f;
        withoutInput = "わん！";
        Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);

        
        // ごはん
        triggerSec = foodManager.getHungryNoticeSeconds (50);
        if (triggerSec > 0.0f) {
            withoutInput = playerName + "がエサを欲しがっています。";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        triggerSec = foodManager.getHungryNoticeSeconds (25);
        if (triggerSec > 0.0f) {
            withoutInput = "わんわん！";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        triggerSec = foodManager.getHungryNoticeSeconds (10);
        if (triggerSec > 0.0f) {
            withoutInput = "急いでエサをあげてください！\u3000" + playerName + "は腹ペコです！";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        triggerSec = foodManager.getHungryNoticeSeconds (5);
        if (triggerSec > 0.0f) {
            withoutInput = "くうん・・・";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        
        // ストレス
        triggerSec = stressManager.getStressNoticeSeconds (50);
        if (triggerSec > 0.0f) {
            withoutInput = playerName + "がさんぽに行きたがっています。";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        triggerSec = stressManager.getStressNoticeSeconds (75);
        if (triggerSec > 0.0f) {
            withoutInput = "がるる・・・";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        triggerSec = stressManager.getStressNoticeSeconds (90);
        if (triggerSec > 0.0f) {
            withoutInput = "急いでさんぽに連れて行ってげてください！\u3000" + playerName + "が寂しがっています！";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
        for (int index = 2; index <= 10; index++) {
            triggerSec = 604800 * index;
            withoutInput = playerName + "のこと、たまには思い出してください・・・";
            Notification.RegisterLocalNotification (tag ++, triggerSec, withoutInput);
        }
    }

    public void SetWatchMode (bool flag)
    {
        texts.gameObject.SetActive(!flag);
        buttons.gameObject.SetActive (!flag);
        nativeAdCanvas.gameObject.SetActive (!flag);
        watchEndButton.gameObject.SetActive (flag);

        isWatchMode = flag;
        updateIntervalCount = 0f;

        if (!flag) {
            adManager.ShowInst (AdManager.AdPattern.settingPanelOpen);
        }
    }
}
