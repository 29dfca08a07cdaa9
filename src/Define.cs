/*
 * Holds app-wide constants: identifiers, reward amounts, store and server addresses, and dialog
 * button labels. Each server URL is built at compile time from a root address, an endpoint name
 * and the shared appid, osname and version query string. Callers therefore add further parameters
 * with "&".
 */
using UnityEngine;

public class Define : MonoBehaviour {
	/// <summary>
	/// Because this is a const, any branch on it is resolved at compile time.
	/// </summary>
	public const bool DEBUG_MODE = false;
  public const string BUNDLE_VERSION = "2.2";
  public const string APP_ID = "shibainu";
  public const string IOS_STORE_ID = "YOUR_IOS_STORE_ID";
  public const string DEFAULA_PLAYE_NAME = "柴犬";
  public const string APP_TITLE = "柴犬育成";
  public const string CURRENCY = "pt";
  public const string UNITYADS_ID = "YOUR_UNITYADS_ID";
  public const string IMOBILE_PERTNER_ID = "YOUR_IMOBILE_PARTNER_ID";
  public const string IMOBILE_MEDIA_ID = "YOUR_IMOBILE_MEDIA_ID";
  public const string IMOBILE_DIALOG_SPOT_ID = "YOUR_IMOBILE_DIALOG_SPOT_ID";
  public const string MAIO_ID = "YOUR_MAIO_ID";
  public const int ITEM_NEW_FIND_REWARD = 100;
  public const int ITEM_NORMAL_FIND_REWARD = 30;
  public const int WALK_NORMAL_END_REWARD = 10;
  public const int WALK_INTERVAL_HOUR = 12;
  public const string OS_NAME = "android";
  public const string SERVER_NOTICE_ROOT_URL = "http://notice.example/";
  /// <summary>
  /// This is the same query string that the URLs below repeat inline. Changing APP_ID, OS_NAME or
  /// BUNDLE_VERSION updates all of them. The root address, however, is spelled out on each line
  /// rather than taken from SERVER_NOTICE_ROOT_URL.
  /// </summary>
  public const string DEFAULT_SERVAER_PARAM = "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string SERVER_NOTICE_URL    = "http://notice.example/" + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string SERVER_ADTYPE_URL    = "http://notice.example/" + "adType_index" + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string DATA_TRANSFER_GET_URL    = "http://notice.example/" + "dataTransfer_get" + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string DATA_TRANSFER_ADD_URL    = "http://notice.example/" + "dataTransfer_add" + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string OTHER_APPS_URL    = "http://notice.example/" + "redirect_otherapps" + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME + "&version=" + Define.BUNDLE_VERSION;
  public const string IOS_STORE_URL = "https://itunes.apple.com/jp/app/id" + Define.IOS_STORE_ID;
  public const string AN_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.shibainu";
  public const string SHARE_TEXT = "うちの[p1]がここまで大きくなりました。";
  /// <summary>
  /// Puts both store links on separate lines, each tagged with its platform.
  /// </summary>
  public const string SHARE_URL_TEXT = "[iPhone] " + Define.IOS_STORE_URL +"\n" + "[Android] " + Define.AN_STORE_URL +"";
  public const string REVIEW_DIALOG_TITLE = "遊んでくれてありがとうございます！";
  public const string REVIEW_DIALOG_BODY = "もしこのアプリを気に入ったら、レビューを書いて応援していただけませんか？\n1分で終わります！";
  public const string REVIEW_DIALOG_SELECT_TEXT_1 = "応援する";
  public const string REVIEW_DIALOG_SELECT_TEXT_2 = "断る";
  public const string REVIEW_DIALOG_SELECT_TEXT_3 = "閉じる";

  /// <summary>
  /// DataTransferManager.GetData passes these three labels together to DialogManager.SetLabel
  /// before showing its submit dialog.
  /// </summary>
  public const string NORMAL_DIALOG_SELECT_TEXT_1 = "OK";
  public const string NORMAL_DIALOG_SELECT_TEXT_2 = "キャンセル";
  public const string NORMAL_DIALOG_SELECT_TEXT_3 = "閉じる";
  
  public const string NOTICE_DIALOG_SELECT_TEXT_1 = "OK";
  public const string NOTICE_DIALOG_SELECT_TEXT_2 = "キャンセル";

}
