/*
 * Loads walk-destination rows from the Master/WalkMaster resource into a manager that is created
 * on first use and kept across scene loads. Awake fills the table during the first Instance
 * access. Each row's walkId links it to items and unlock flags, and bg names its background
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class WalkMaster : MasterBase {
	public int walkId { get; private set; }
	public string name { get; private set; }
	public string bg { get; private set; }
	public bool isDefaultOpen { get; private set; }
}

public class WalkMasterTable : MasterTableBase<WalkMaster> {
	private static readonly string FilePath = "Master/WalkMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class WalkMasterManager : MonoBehaviour {
	private static WalkMasterManager _instance;
	public static WalkMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("WalkMasterManager").AddComponent<WalkMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private WalkMasterTable table;

	void Awake()
	{
		table = new WalkMasterTable();
		table.Load();
	}

	public List<WalkMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// An unknown walkId is logged and answered with row 0; an empty table makes that fallback
	/// throw.
	/// </summary>
	public WalkMaster Get(int walkId) {
		foreach (WalkMaster master in table.All) {
			if (walkId == master.walkId) {
				return master;
			}
		}
		Debug.Log("walkId " + walkId + " is not found!!!");
		return table.All[0];
	}
}
