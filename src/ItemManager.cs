/*
 * Shows the player's collection of found items and keeps per-item pickup counts, "new" flags and
 * an item find percentage in PlayerPrefs. Opening the list panel builds one row per walk; clicking
 * an unlocked walk opens a detail panel with one row per item on that walk, and clicking an owned
 * item shows its description and clears its new flag. Every count and flag is read from
 * PlayerPrefs on each query and is not cached. AddItemHaveNum is the only place counts rise. It
 * sets the new flag on a first pickup, which drives the badge on the item button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{
    private WalkManager walkManager;
    /// <summary>
    /// Key prefixes; each item gets its own key by appending "_" and its id.
    /// </summary>
    private const string itemHaveNumSaveKey = "itemHaveNum";
    private const string itemNewStateSaveKey = "itemNewState";
    
    public ScrollMenuPanel itemMenuPanel;
    public ScrollMenuPanel itemDetailMenuPanel;
    public GameObject itemButtonNewImageObj;
    /// <summary>
    /// A single global key, read with a default of 30 until first saved. AddItemFindPer keeps it
    /// within 0 to 100.
    /// </summary>
    private const string ITEM_FIND_PER_SAVE_KEY = "ITEM_FIND_PER_SAVE_KEY";
    private const int DEFAULT_ITEM_FIND_PER = 30;

    void Awake()
    {
        // Cached once and used only to decide which walks are unlocked in the list panel.
        walkManager = FindObjectOfType<WalkManager>();
        
    }
    
    void Start()
    {
        // Refreshes the badge at launch so new flags saved in an earlier session show at once.
        UpdateItemButtonNewState();
    }
    
    /// <summary>
    /// 拾った落し物メニュー画面を表示する
    /// </summary>
    public void ShowItemMenuPanel()
    {
        itemMenuPanel.Show();
        UpdateItemMenuPanel();
        
        TutorialManager.Show("collection", null);
    }
    
    private void UpdateItemMenuPanel()
    {
        // The flag stays set on the panel, so the close callback is assigned only on the first
        // open, not added again on later opens.
        if (!itemMenuPanel.isInitialized)
        {
            itemMenuPanel.isInitialized = true;
            
            itemMenuPanel.OnCloseCallback = () =>
            {
                FindObjectOfType<AdManager>().ShowInst(2, 0.2f);
            };
        }
        
        itemMenuPanel.titleText.text = "おとし物";
        // For example, 12 of 40 items owned gives 30.0 and shows "30.0%".
        itemMenuPanel.subText.text = GetItemCompPercent().ToString("F1") + "%";
        itemMenuPanel.headerIconImage.sprite = Resources.Load<Sprite>("Sprite/icon/collection");
        itemMenuPanel.DeleteAllMenuItemObjs();

        List<WalkMaster> wmList = WalkMasterManager.Instance.GetAll();
        // One row per walk master. The loop below reads wmList by index i, so it relies on
        // GetMenuItemObjList returning exactly these rows in creation order.
        itemMenuPanel.CreateMenuItems(wmList.Count);
        int i = 0;
        foreach (GameObject itemObj in itemMenuPanel.GetMenuItemObjList())
        {
            ScrollItemContainer sic = itemObj.GetComponent<ScrollItemContainer>();
            
            //本当はWalkManager.IsAvailableWalkId()使わなくてもいいけど、WalkIdリストをキャッシュしてるので一応
            if (wmList[i].isDefaultOpen || walkManager.IsAvailableWalkId(wmList[i].walkId))
            {
                // An unlocked walk shows owned/total, a new mark if any of its items is flagged
                // new, and a click that opens its detail panel.
                sic.mainText.text = wmList[i].name;
                sic.subText.text = GetWalkIdItemCompText(wmList[i].walkId);
                sic.newImageObj.SetActive(IsExistNewItemFromWalkId(wmList[i].walkId));
                sic.rarityText.gameObject.SetActive(false);
                sic.id = wmList[i].walkId;
                sic.mainButtonClickCallback = OnItemMenuWalkPlaceButtonClick;
            }
            else
            {
                // A locked walk is masked and disabled, and it gets no id or click callback.
                sic.mainText.text = "？？？？？";
                sic.subText.text = string.Empty;
                sic.newImageObj.SetActive(false);
                sic.rarityText.gameObject.SetActive(false);
                sic.button.interactable = false;
            }
            
            i++;
        }
    }

    /// <summary>
    /// 拾った落し物メニュー画面でボタンを押された時に呼ばれる
    /// </summary>
    /// <param name="walkId">Walk identifier.</param>
    private void OnItemMenuWalkPlaceButtonClick(int walkId)
    {
        ShowItemDetailMenuPanel(walkId);
    }

    /// <summary>
    /// 特定の道にある落し物一覧画像を表示する
    /// </summary>
    /// <param name="walkId">Walk identifier.</param>
    private void ShowItemDetailMenuPanel(int walkId)
    {
        itemDetailMenuPanel.Show();
        UpdateItemDetailMenuPanel(walkId);
    }
    
    private void UpdateItemDetailMenuPanel(int walkId)
    {
        if (!itemDetailMenuPanel.isInitialized)
        {
            itemDetailMenuPanel.isInitialized = true;
            
            itemDetailMenuPanel.OnCloseCallback = () =>
            {
                // Rebuilding the list when the detail panel closes makes counts and new marks
                // reflect flags cleared while viewing items.
                UpdateItemMenuPanel();
            };
        }
        
        WalkMaster wm = WalkMasterManager.Instance.Get(walkId);
        
        itemDetailMenuPanel.titleText.text = wm.name;
        itemDetailMenuPanel.subText.text = GetWalkIdItemCompText(walkId);
        itemDetailMenuPanel.headerIconImage.sprite = Resources.Load<Sprite>("Sprite/icon/collection");
        itemDetailMenuPanel.DeleteAllMenuItemObjs();

        List<UserItemData> itemDataList = GetUserItemDataList(walkId);
        itemDetailMenuPanel.CreateMenuItems(itemDataList.Count);
        int i = 0;
        foreach (GameObject itemObj in itemDetailMenuPanel.GetMenuItemObjList())
        {
            ScrollItemContainer sic = itemObj.GetComponent<ScrollItemContainer>();

            // Unowned items are masked and disabled, but the id and callback below are still
            // assigned to them.
            if (itemDataList[i].haveNum > 0)
            {
                sic.mainText.text = itemDataList[i].master.name;
                sic.subText.text = "x " + itemDataList[i].haveNum;
                sic.newImageObj.SetActive(itemDataList[i].isNew);
				sic.SetRarity(itemDataList[i].master.rarity);
            }
            else
            {
                sic.mainText.text = "？？？？？";
                sic.subText.text = string.Empty;
                sic.rarityText.gameObject.SetActive(false);
                sic.newImageObj.SetActive(false);
                sic.button.interactable = false;
            }

            sic.id = itemDataList[i].master.itemId;
            sic.mainButtonClickCallback = OnItemDetailMenuWalkItemButtonClick;
            i++;
        }
    }

    /// <summary>
    /// 特定の落し物一覧画像から落し物ボタンを押された時に呼ばれる
    /// </summary>
    /// <param name="itemId"></param>
    private void OnItemDetailMenuWalkItemButtonClick(int itemId)
    {
        ItemMaster master = ItemMasterManager.Instance.Get(itemId);
        Dialog.ShowNormalDialog(master.name, "（" + master.description + "）", null);
        // Clearing the flag here marks the item as seen. The detail row's new mark stays until the
        // panel is rebuilt, while the badge updates at once.
        SetItemNewState(itemId, false);
        
        UpdateItemButtonNewState();
    }
    

    public void UpdateItemButtonNewState()
    {
        // The badge shows while any item in the whole master list is flagged new.
        itemButtonNewImageObj.SetActive(IsExistNewItem());
    }
    
    /// <summary>
    /// 落し物コンプ率を返す
    /// </summary>
    /// <returns></returns>
    public float GetItemCompPercent()
    {
        int complNum = 0;
        
        // Counts distinct owned items, not total pickups, so an item picked up five times counts
        // once.
        foreach (ItemMaster im in ItemMasterManager.Instance.GetAll())
        {
            if (GetItemHaveNum(im.itemId) > 0)
            {
                complNum++;
            }
        }
        
        return (float)complNum / ItemMasterManager.Instance.GetAll().Count * 100f;
    }
    
    public int GetItemHaveNum(int itemId)
    {
        // An item never picked up has no saved key and reads as 0.
        return PlayerPrefs.GetInt(GetItemHaveNumSaveKey(itemId), 0);
    }
    
    /// <summary>
    /// 落し物を拾った時に呼ぶ
    /// </summary>
    /// <param name="itemId"></param>
    public void AddItemHaveNum(int itemId)
    {
        // 本当は0だったら新規って呼んでやらない方がいいけど面倒なので自分で制御する
        int next = GetItemHaveNum(itemId) + 1;
        
        PlayerPrefs.SetInt(GetItemHaveNumSaveKey(itemId), next);
        // Each pickup is written to disk at once.
        PlayerPrefs.Save();
        
        // An analytics hit is sent on every pickup. The completion hit below is sent only on a
        // first pickup.
        GoogleAnalytics.Send ("/ItemGet/" + itemId);
        
        // A result of 1 means the count just went from 0 to 1. A second pickup of the same item
        // gives 2 and skips the new flag and badge update.
        if (next == 1)
        {
            SetItemNewState(itemId, true);
            UpdateItemButtonNewState();
            GoogleAnalytics.Send ("/ItemCompPer/" + GetItemCompPercent().ToString("F1"));
        }
    }

	private string GetItemHaveNumSaveKey(int itemId)
	{
	    // For example, item 5 gives "itemHaveNum_5".
	    return itemHaveNumSaveKey + "_" + itemId;
	}
    

    /// <summary>
    /// 特定の道にある落し物を拾っているかのデータ配列を返す
    /// </summary>
    /// <returns>The user item data list.</returns>
    /// <param name="walkId">Walk identifier.</param>
    private List<UserItemData> GetUserItemDataList(int walkId)
    {
        List<UserItemData> userItemDataList = new List<UserItemData>();
        
        // Entries follow the order of GetItemListFromWalkId, which fixes the row order in the
        // detail panel.
        foreach (ItemMaster im in ItemMasterManager.Instance.GetItemListFromWalkId(walkId))
        {
            UserItemData uid = new UserItemData();
            uid.master = im;
            uid.haveNum = GetItemHaveNum(im.itemId);
            uid.isNew = GetItemNewState(im.itemId);
            userItemDataList.Add(uid);
        }
        
        return userItemDataList;
    }

    /// <summary>
    /// 道の落し物コンプ数表記文字列を返す
    /// </summary>
    /// <returns>The walk identifier item comp text.</returns>
    /// <param name="walkId">Walk identifier.</param>
    private string GetWalkIdItemCompText(int walkId)
    {
        int complNum = 0;
        int allNum = 0;
        
        foreach (ItemMaster im in ItemMasterManager.Instance.GetItemListFromWalkId(walkId))
        {
            allNum ++;
            
            if (GetItemHaveNum(im.itemId) > 0)
            {
                complNum ++;
            }
        }
        
        // For example, 3 of 8 items on the walk owned gives "3/8".
        return complNum.ToString() + "/" + allNum.ToString();
    }

    /// <summary>
    /// 道の落し物getとなっている数を返す
    /// </summary>
    /// <returns>The walk identifier item comp text.</returns>
    /// <param name="walkId">Walk identifier.</param>
    public int GetWalkIdItemCompNum(int walkId)
    {
        // Gives the same number as the numerator of GetWalkIdItemCompText, returned as an int.
        int complNum = 0;
        
        foreach (ItemMaster im in ItemMasterManager.Instance.GetItemListFromWalkId(walkId))
        {
            if (GetItemHaveNum(im.itemId) > 0)
            {
                complNum ++;
            }
        }
        
        return complNum;
    }

    /// <summary>
    /// itemNew状態を取る
    /// </summary>
    /// <returns><c>true</c>, if item new state was gotten, <c>false</c> otherwise.</returns>
    /// <param name="itemId">Item identifier.</param>
    public bool GetItemNewState(int itemId)
    {
        // The flag is stored as 1 or 0. A missing key reads as false.
        return PlayerPrefs.GetInt(GetItemNewStateSaveKey(itemId), 0) == 1;
    }

    /// <summary>
    /// ItemNew状態をセットする
    /// </summary>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void SetItemNewState(int itemId, bool flag)
    {
        int flagInt = flag ? 1 : 0;
        PlayerPrefs.SetInt(GetItemNewStateSaveKey(itemId), flagInt);
        PlayerPrefs.Save();
    }
    
    private bool IsExistNewItem()
    {
        // Returns on the first new item found, so the worst case checks every item master.
        foreach (ItemMaster im in ItemMasterManager.Instance.GetAll())
        {
            if (GetItemNewState(im.itemId))
            {
                return true;
            }
        }
        
        return false;
    }
    
    private bool IsExistNewItemFromWalkId(int walkId)
    {
        foreach (ItemMaster im in ItemMasterManager.Instance.GetItemListFromWalkId(walkId))
        {
            if (GetItemNewState(im.itemId))
            {
                return true;
            }
        }
        
        return false;
    }

	private string GetItemNewStateSaveKey(int itemId)
    {
        return itemNewStateSaveKey + "_" + itemId;
    }
    
    public int GetItemFindPer()
    {
        return PlayerPrefs.GetInt(ITEM_FIND_PER_SAVE_KEY, DEFAULT_ITEM_FIND_PER);
    }
    
    /// <summary>
    /// 落としもの確率を上げる
    /// </summary>
    public void AddItemFindPer(int addNum)
    {
        int itemFindPer = GetItemFindPer() + addNum;
        // For example, 95 plus 10 is clamped to 100. A negative addNum lowers the value, down to 0
        // at most.
        itemFindPer = Mathf.Clamp(itemFindPer, 0, 100);
        
        PlayerPrefs.SetInt(ITEM_FIND_PER_SAVE_KEY, itemFindPer);
        PlayerPrefs.Save();
    }
}
