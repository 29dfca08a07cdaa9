/*
 * A scrolling menu panel that builds its entries from prefabs under the content node and keeps
 * them in a list in creation order. Entries are removed from the front of that list or all at
 * once, and by index one entry can be given a pulsing scale tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollMenuPanel : MenuPanel
{
    //スクロールバー
    public GameObject scrollBarObj;
    
    //メニュー生成用のプレハブ
    public GameObject scrollItemContainerPrefab;

    //スクロール
    public ScrollRect scrollRect;
    
    //ポジションを整列させるコンテナ
    public GridLayoutGroup gridLayoutGroup;

    //スクロール可能か
    public bool isCanScroll = true;

    //生成したメニューオブジェクトを保持しておくためのリスト
    private List<GameObject> menuItemObjList = new List<GameObject>();
    
    void Awake()
    {
        // The base panel is set up first, and then scrolling and the scroll bar follow
        // isCanScroll.
        base.Awake();
        
        //スクロール可否を反映し、セルサイズをプレハブに合わせる
        scrollBarObj.SetActive(isCanScroll);
        scrollRect.vertical = isCanScroll;
        if (scrollItemContainerPrefab != null)
        {
            // Every grid cell takes the prefab's size, so entries fill their cells exactly.
            gridLayoutGroup.cellSize = scrollItemContainerPrefab.GetComponent<RectTransform>().sizeDelta;
        }
    }

    /// <summary>
    /// メニューオブジェクト生成
    /// </summary>
    public void CreateMenuItems(int createNum)
    {
        for (int i = 0; i < createNum; i++)
        {
            GameObject menuItemObj = Instantiate<GameObject>(scrollItemContainerPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            menuItemObj.transform.SetParent(contentNodeObj.transform, false);
            menuItemObjList.Add(menuItemObj);
        }
    }
    
    /// <summary>
    /// 指定したオブジェクトを生成
    /// </summary>
    public void CreateOtherMenuItems(GameObject prefab, int createNum = 1)
    {
        for (int i = 0; i < createNum; i++)
        {
            GameObject menuItemObj = Instantiate<GameObject>(prefab);
            menuItemObj.transform.SetParent(contentNodeObj.transform, false);
            menuItemObjList.Add(menuItemObj);
        }
    }
    
    /// <summary>
    /// メニューオブジェクトを破棄
    /// </summary>
    public void DestroyMenuItems(int destroyNum)
    {
        // The oldest entries go first, and the loop stops when the list runs out. For example,
        // asking for 5 with 3 entries removes 3.
        for (; destroyNum > 0 && menuItemObjList.Count > 0; destroyNum--)
        {
            Destroy(menuItemObjList[0].gameObject);//いるかわからないけど一応ね

            menuItemObjList.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// 生成したメニューオブジェクトリストを取得
    /// </summary>
    public List<GameObject> GetMenuItemObjList()
    {
        // This returns the live list, so the caller's changes alter what the panel tracks.
        return menuItemObjList;
    }

    /// <summary>
    /// 生成したメニューオブジェクトを削除
    /// </summary>
    public void DeleteAllMenuItemObjs()
    {
        foreach (GameObject menuObj in menuItemObjList)
        {
            Destroy(menuObj);
        }

        menuItemObjList.Clear();
    }
    
    /// <summary>
    /// ボタンアニメーションを実施
    /// </summary>
    public void SetButtonTween(int buttonIndex)
    {
        // An index at or beyond the entry count is ignored.
        if( buttonIndex >= menuItemObjList.Count )
        {
            return;
        }
        
        GameObject buttonObj = menuItemObjList[buttonIndex];
        // Each call adds one more uTweenScale component, which ping-pongs the scale between 1.02
        // and 1 every 0.5 seconds.
        uTools.uTweenScale tween = buttonObj.AddComponent<uTools.uTweenScale>();
        tween.duration = 0.5f;
        tween.from = new Vector3(1.02f, 1.02f, 1f);
        tween.to   = new Vector3(1f, 1f, 1f);
        tween.easeType = uTools.EaseType.easeInQuad;
        tween.loopStyle = uTools.LoopStyle.PingPong;
    }
}
