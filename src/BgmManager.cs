/*
 * Stores the chosen BGM id and per-id unlock flags in PlayerPrefs and plays them through
 * BgmMasterManager and AudioManager. Id 0 means off and has no master file. An unset choice reads
 * as 1. ProgressCurrentBgmId moves the stored id through the unlocked master entries and then back
 * to 0. After that, callers play the result with PlayCurrentBgm and read its name for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class BgmManager : MonoBehaviour {
    
	const string CURRENT_BGM_ID_SAVE_KEY = "CURRENT_BGM_ID_SAVE_KEY";
    const string AVAILABLE_BGM_ID_SAVE_KEY = "AVAILABLE_BGM_ID_SAVE_KEY";

    /// <summary>
    /// Names of the BGMs that are default-open or unlocked, rebuilt from the master at Start.
    /// </summary>
    List<string> bgmNameList = new List<string> ();

    void Start () {
        UpdateBgmNameList ();
    }

    void UpdateBgmNameList () {
        bgmNameList.Clear ();

        // オフ（BGMID０番）には再生するFileが無い
        foreach (BgmMaster bgmMaster in GetAvailableBgmMasterList()) {
            bgmNameList.Add(bgmMaster.name);
        }
    }

    public void PlayCurrentBgm () {
        int currenBgmId = GetCurrentBgmId();
        if (currenBgmId > 0)
        {
            BgmMaster bgmMaster = BgmMasterManager.Instance.Get(currenBgmId);
            AudioManager.Instance.PlayBgm(bgmMaster.fileName);
        }else
        {
            // なぜかPlayやってないのにStopすると、ボリューム０で再生を始めてしまうので、
            // 予約済みの再生だけキャンセルするフラグとしてStopを使う
            AudioManager.Instance.StopBgmImmediately();
        }
    }

    // 現在の設定を取得
    public string GetCurrentBgmName () {
        int currenBgmId = GetCurrentBgmId();
        if(currenBgmId == 0)
        {
            return "OFF";
        }
        return BgmMasterManager.Instance.Get(currenBgmId).name;
    }

    public string GetCurrentBgmFileName()
    {
        
        int currenBgmId = GetCurrentBgmId();
        if(currenBgmId == 0)
        {
            return string.Empty;
        }
        return BgmMasterManager.Instance.Get(currenBgmId).fileName;
        
    }

    public bool IsCanPlayBgm () {
        return (GetCurrentBgmId() != 0);
    }


    int GetCurrentBgmId()
    {
        // The default of 1 makes a fresh install start on the first track instead of off.
        return PlayerPrefs.GetInt(CURRENT_BGM_ID_SAVE_KEY, 1);
    }

    // 設定を進める（一周したら0に戻す）
    public void ProgressCurrentBgmId()
    {
        // Counts upward from the current id and skips locked ids. Example: from 1, with id 2
        // locked and id 3 unlocked, the result is 3. From 3, if the master has no id 4, the result
        // is 0 (off). From 0, the next call starts checking at 1. Ids after the first gap in the
        // master are never reached.
        int newBgmId = GetCurrentBgmId();
        while (true)
        {
            newBgmId++;
            if(BgmMasterManager.Instance.IsExist(newBgmId) == false)
            {
                // マスターになければbgmid0
                newBgmId = 0;
                break;
            }
            if(IsAvailableBgmId(newBgmId))
            {
                break;
            }
        }
        PlayerPrefs.SetInt(CURRENT_BGM_ID_SAVE_KEY, newBgmId);
    }

    //　再生可能なBGM一覧の取得
    public List<BgmMaster> GetAvailableBgmMasterList()
    {
        List<BgmMaster> resultList = new List<BgmMaster>();
        foreach (BgmMaster bgmMaster in BgmMasterManager.Instance.GetAll()) {
            if(bgmMaster.isDefaultOpen || IsAvailableBgmId(bgmMaster.bgmId)){
                resultList.Add(bgmMaster);
            }
        }
        return resultList;
    }

    // 再生可能なかどうか
    bool IsAvailableBgmId(int bgmId){
        // Default-open entries need no flag. Other entries need their per-id key, such as the
        // prefix plus "_3", set to exactly 1.
        return (BgmMasterManager.Instance.Get(bgmId).isDefaultOpen || PlayerPrefs.GetInt(GetAvailableBgmIdSaveKey(bgmId), 0) == 1);
    }

    //　再生可能に変更
    public void SetBgmIdAvailable(int bgmId)
    {
        PlayerPrefs.SetInt(GetAvailableBgmIdSaveKey(bgmId), 1);
        PlayerPrefs.Save();
    }

    // 再生可能フラグセーブキー（BGM毎）
    string GetAvailableBgmIdSaveKey(int bgmid)
    {
        return AVAILABLE_BGM_ID_SAVE_KEY + "_" + bgmid.ToString();
    }
}
