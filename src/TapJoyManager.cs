/*
 * Turns Tapjoy offer wall earnings into in-game points. After a connect, and after each offer wall
 * close, it asks Tapjoy for the currency balance and requests a fresh placement. Each balance
 * response is compared with the running total saved in PlayerPrefs, and only the increase is
 * granted through GameMoney. The banner ad is hidden while offer wall content is shown and
 * restored when it is dismissed.
 */
using UnityEngine;
using TapjoyUnity;

public class TapJoyManager : MonoBehaviour {

    const string TAP_JOY_EARN_POINT_SUM_SAVE_KEY = "TAP_JOY_EARN_POINT_SUM_SAVE_KEY";

    // 「お仕事」オファーウォールの参照
    TJPlacement placement;

    /// <summary>
    /// Every handler added here is removed in OnDisable, so each enable/disable cycle leaves
    /// exactly one subscription per event.
    /// </summary>
    void OnEnable () 
    {
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        // コンテンツの表示/非表示/イベントを開く/閉じるを監視
        TJPlacement.OnContentShow += HandleContentShow;
        TJPlacement.OnContentDismiss += HandleContentDismiss;

        // ポイント数の変更を監視
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

        // オファーウォールの状態を監視
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
    }

    void OnDisable () 
    {
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        TJPlacement.OnContentShow -= HandleContentShow;
        TJPlacement.OnContentDismiss -= HandleContentDismiss;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
    }

    void HandleConnectSuccess () {
        // Get points.
        Tapjoy.GetCurrencyBalance ();
        // プレイスメント(OfferWallのこと）のリクエストを送信
        RequestPlacement();
    }


    void RequestPlacement()
    {
        // Each call replaces the stored placement with a new one and sends its request.
        // ShowOfferWall checks only this latest placement.
        placement = TJPlacement.CreatePlacement("OfferWall");
        placement.RequestContent();
    }

    void HandleContentShow(TJPlacement placement)
    {
        // オファーウォール表示時は広告非表示（TapJoy規約対応）
        FindObjectOfType<AdManager>().HideBanner();
    }

    void HandleContentDismiss (TJPlacement placement) {
        // ポイントを取得
        Tapjoy.GetCurrencyBalance ();
        // リクエスト準備
        RequestPlacement();
        // 広告を表示
        FindObjectOfType<AdManager>().ShowBanner();
        // GAに送信
        GoogleAnalytics.Send("/TapJoy/Show");
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
    }

    void HandlePlacementContentReady(TJPlacement placement) {
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
    }

    public void ShowOfferWall () {
        // 押下中のエラー表示に使用します
        bool isError = false;

        // There are three outcomes. If not connected, it starts a connect. If the placement is
        // ready, it is shown. Otherwise a new request is sent. Both paths that do not show content
        // open the wait dialog, so the user tries again later.
        if (!Tapjoy.IsConnected) {
            // 未ログイン・ログイン直後
            Tapjoy.Connect();
            isError = true;
        }
        else if (placement != null && placement.IsContentReady())
        {
            // リクエスト準備完了
            placement.ShowContent();
            isError = false;
        } else {
            // リクエスト未送信orリクエスト未完了
            RequestPlacement();
            isError = true;
        }
        if (isError)
        {
            // とりあえずエラーダイアログ表示
            Dialog.ShowTitleDialog("読み込みに時間がかかっています。\nしばらく時間をおいてから再度お試しください。", null);
        }
    }

    void HandleGetCurrencyBalanceResponse (string currencyName, int balance) {
        Debug.Log ("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        // 自分で記録している合算ポイントと今の残高ポイントを計算して、差分分だけポイント付与
        CheckEarnPointSum(balance);
    }

    /// <summary>
    /// The earned amount is only logged. Points are granted through the balance query this
    /// triggers, so one credit is not counted twice.
    /// </summary>
    void HandleEarnedCurrency (string currencyName, int amount) {
        Debug.Log ("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);

        // Get points.
        Tapjoy.GetCurrencyBalance ();
    }


    void CheckEarnPointSum(int currentBalance)
    {
        // 正常にポイントが取得できたら。
        int diffPt = currentBalance - GetEarnPointSum();
        if (diffPt > 0)
        {
            // 差分分だけポイント付与
            AddPoint(diffPt);
            // 今の残高ポイントを記録
            SetEarnPointSum(currentBalance);
        }
    }
    void AddPoint(int addPt)
    {
        GameMoney.Add(addPt);    
        AudioManager.Instance.PlaySe ("point");
        Dialog.ShowNormalDialog("お仕事完了！",  addPt + "pt\n手に入れました！");
        // メニュー側のポイントも更新（残高ptだけ）
        FindObjectOfType<ShopManager>().UpdatePointText();

        GoogleAnalytics.Send("/TapJoy/Earn/" + addPt.ToString());
    }


    int GetEarnPointSum()
    {
        // Running total of balances already turned into points. It is 0 before any grant.
        return PlayerPrefs.GetInt(TAP_JOY_EARN_POINT_SUM_SAVE_KEY, 0);
    }
    void SetEarnPointSum(int setNum)
    {
        PlayerPrefs.SetInt(TAP_JOY_EARN_POINT_SUM_SAVE_KEY, setNum);
        PlayerPrefs.Save();
    }
}
