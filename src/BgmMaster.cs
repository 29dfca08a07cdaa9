/*
 * Loads background-music rows from the Master/BgmMaster resource and serves them through a manager
 * object that is created on first use. The Instance getter builds the manager's GameObject and
 * keeps it across scene loads. Unity runs Awake inside AddComponent, so the table is already
 * filled when Instance first returns. Lookups scan the rows in table order.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class BgmMaster : MasterBase {
	public int bgmId { get; private set; }
	public string name { get; private set; }
	public string fileName { get; private set; }
	public bool isDefaultOpen { get; private set; }
}

public class BgmMasterTable : MasterTableBase<BgmMaster> {
	private static readonly string FilePath = "Master/BgmMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class BgmMasterManager : MonoBehaviour {
	private static BgmMasterManager _instance;
	public static BgmMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("BgmMasterManager").AddComponent<BgmMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private BgmMasterTable table;

	void Awake()
	{
		table = new BgmMasterTable();
		table.Load();
	}

	public List<BgmMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// Returns the first row whose id matches. An unknown id is logged and falls back to row 0, so
	/// with an empty table the fallback index throws ArgumentOutOfRangeException.
	/// </summary>
	public BgmMaster Get(int bgmId) {
		foreach (BgmMaster master in table.All) {
			if (bgmId == master.bgmId) {
				return master;
			}
		}
		Debug.Log("bgmId " + bgmId + " is not found!!!");
		return table.All[0];
	}

	public bool IsExist(int bgmId) {
		foreach (BgmMaster master in table.All) {
			if (bgmId == master.bgmId) {
				return true;
			}
		}
		return false;
	}
}
