/*
 * Tracks the currently selected trick and cycles it through tricks that exist in the master table
 * and are unlocked, with id 0 meaning none. Unlock flags persist in PlayerPrefs, or are granted by
 * a master's default-open flag.
 */
using UnityEngine;

public class TrickManager : MonoBehaviour {

	const string AVAILABLE_TRICK_ID_SAVE_KEY = "AVAILABLE_TRICK_ID_SAVE_KEY";

	int currentTrickId = 0;

	public void ResetCurrentTrickId ()
	{
		this.currentTrickId = 0;
	}

	public string GetCurrentTrickTrigger ()
	{
		// Id 0 means no trick, so this returns an empty string without reading the master.
		if (this.currentTrickId == 0) {
			return string.Empty;
		}

		var master = TrickMasterManager.Instance.Get (this.currentTrickId);
		return master.trigger;
	}

	public string GetCurrentTrickName ()
	{
		if (this.currentTrickId == 0) {
			return string.Empty;
		}

		var master = TrickMasterManager.Instance.Get (this.currentTrickId);
		return master.name;
	}

	public void ProgressCurrentTrickId ()
	{
		int tempTrickId = this.currentTrickId;
		// Walks ids upward, and the first id with no master wraps the walk to 0, so only ids
		// contiguous from 1 are reached. With ids 1 to 3 where 2 is locked, starting at 1 stops at
		// 3, and starting at 3 wraps to 1. If no id qualifies, the walk ends back at the starting
		// id.
		while(true) {
			this.currentTrickId++;

			if (TrickMasterManager.Instance.IsExist (this.currentTrickId) && this.IsAvailableTrickId (this.currentTrickId)) {
				break;
			}

			//存在しないなら0へループ
			if (!TrickMasterManager.Instance.IsExist (this.currentTrickId)) {
				this.currentTrickId = 0;
			}

			//一周回ったら終了
			if( tempTrickId == this.currentTrickId ) {
				break;
			}

		}
	}

	bool IsAvailableTrickId(int trickId){
		var master = TrickMasterManager.Instance.Get (trickId);
		if (master.isDefaultOpen) {
			return true;
		}
		return PlayerPrefs.GetInt (this.GetAvailableTrickIdSaveKey (trickId), 0) == 1;

	}

	public void SetTrickIdAvailable(int trickId){
		PlayerPrefs.SetInt (this.GetAvailableTrickIdSaveKey (trickId), 1);
		PlayerPrefs.Save ();
	}

	string GetAvailableTrickIdSaveKey (int trickid)
	{
		return AVAILABLE_TRICK_ID_SAVE_KEY + "_" + trickid.ToString ();
	}
}
