/*
 * Shows at most one server notice per check. The JSON list is fetched from
 * Define.SERVER_NOTICE_URL, the first notice with an id not yet marked as seen is picked, and the
 * callback reports whether one was shown. Answering the dialog stores a per-id flag in
 * PlayerPrefs, so a notice does not appear again. Network errors and malformed replies both
 * produce an empty list and therefore a false result.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[System.Serializable]
public class serverNoticeData
{
    public string id;//ユニークID
    public string text;//お知らせ文章
    public string link_url; //リンクのURL
    public string image_url;//画像のURL
}

public class ServerNotice : MonoBehaviour
{
    /// <summary>
    /// The instance is created on first access and kept across scene loads.
    /// </summary>
    private static ServerNotice _instance;
    public static ServerNotice Instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = new GameObject( "ServerNotice" ).AddComponent<ServerNotice>();
                DontDestroyOnLoad( _instance.gameObject );
            }
            return _instance;
        }
    }

    /// <summary>
    /// サーバーお知らせのチェック
    /// </summary>
    public void CheckServerNotice(System.Action<bool> callback)
    {
	    Debug.Log( "CheckServerNotice" );
        StartCoroutine(GetJson(( serverNoticeData[] dataList ) =>
                               {
                                   Debug.Log( dataList.ToString() );
				                    foreach( serverNoticeData data in dataList )
			                        {
                                       Debug.Log( data.text );
                                       // Notices without an id are skipped. The return leaves the
                                       // lambda, so the callback runs exactly once, with true only
                                       // when a dialog opened.
                                       if( data.id != null && GetServerNoticeResult( data ) == false )
                                       {
                                           DispServerNotice(data);
                                           callback(true);
                                           return;
                                       }
                                   }
                                   callback(false);
                               }));
    }
    
    /// <summary>
    /// サーバーお知らせダイアログを表示
    /// </summary>
    private void DispServerNotice(serverNoticeData data)
    {
        // The seen flag is saved for either answer. Only Yes opens link_url, and both answers are
        // sent to GoogleAnalytics.
        Dialog.ShowSelectDialog("★お知らせ★", data.text, (bool result) =>
        {
            //この告知を見たかのキー保持用
            SetServerNoticeResult( data );

            if (result)
            {
	            GoogleAnalytics.Send( "/ServerNotice/" + data.id + "/Yes" );
                Application.OpenURL(data.link_url);
            } else {
	            GoogleAnalytics.Send( "/ServerNotice/" + data.id + "/No" );
            }
        });
    }
    
    /// <summary>
    /// この告知を見たかのキー保持用の取得
    /// </summary>
    private bool GetServerNoticeResult( serverNoticeData data )
    {
        // A missing key reads as 0, meaning not seen.
        return PlayerPrefs.GetInt( GetServerNoticeResultSaveKey( data ), 0 ) == 1;
    }

    /// <summary>
    /// この告知を見たかのキー保持用のセット
    /// </summary>
    private void SetServerNoticeResult( serverNoticeData data )
    {
        PlayerPrefs.SetInt( GetServerNoticeResultSaveKey( data ), 1 );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// セーブキー
    /// </summary>
    private string GetServerNoticeResultSaveKey( serverNoticeData data )
    {
        // For example, id a1 gives the key serverNoticeResult_a1.
        return "serverNoticeResult_" + data.id;
    }
    
    /// <summary>
    /// JSONを取得する
    /// </summary>
    private IEnumerator GetJson(System.Action<serverNoticeData[]> callback)
    {
	    //バージョンごとの告知URL
        string serverNoticeUrl = Define.SERVER_NOTICE_URL;
        WWW www = new WWW(serverNoticeUrl);
        yield return www;
        // IsJson checks only the outer brackets, so a JSON object passes here and then fails the
        // array mapping below.
        if (www.error == null && IsJson(www.text))
        {
            serverNoticeData[] dataList;
            try
            {
                dataList = JsonMapper.ToObject<serverNoticeData[]>(www.text);
            }
            catch (System.Exception e)
            {
                // A reply that is not a list of notices counts as none.
                Debug.Log(e.Message);
                dataList = new serverNoticeData[0];
            }
            callback(dataList);
        }
        else
        {
            Debug.Log(www.error);
            serverNoticeData[] emptyDataList = new serverNoticeData[0];
            callback(emptyDataList);
        }
    }

    /// <summary>
    /// JSONが取れてるかを判定
    /// </summary>
    private bool IsJson(string input)
    {
        input = input.Trim();
        // Surrounding whitespace is trimmed first, so a padded reply is still accepted.
        return (input.StartsWith("{") && input.EndsWith("}"))
            || (input.StartsWith("[") && input.EndsWith("]"));
    }
}
