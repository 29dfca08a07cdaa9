/*
 * One list entry. A click passes the entry's id to its owner's callback and hides the new marker,
 * and rarity is drawn as repeated stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemContainer : MonoBehaviour
{
    //ボタン
    public Button button;

    //テキスト
    public Text mainText;
    public Text subText;

    //NEWのやつ
    public GameObject newImageObj;

    //レア度テキスト
    public Text rarityText;

    [HideInInspector]
    public int id;

    //ボタンを押された時のコールバック
    public System.Action<int> mainButtonClickCallback;
    
    /// <summary>
    /// メインボタンを押した時
    /// </summary>
    public void OnMainButtonClick()
    {
        // When no callback is set, the click does nothing and the new marker stays visible.
        if (mainButtonClickCallback != null)
        {
            mainButtonClickCallback(id);
            
            //New表記を消す
            newImageObj.SetActive( false );
        }
    }

    public void SetRarity( int rarity )
    {
        string rarityStr = string.Empty;
        // A rarity of 3 gives three stars; zero or a negative value leaves the text empty.
        for( int i = 0; i < rarity; i++ )
        {
            rarityStr += "★";
        }
        rarityText.text = rarityStr;
    }
}
