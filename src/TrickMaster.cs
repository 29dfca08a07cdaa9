/*
 * Loads trick rows from the Master/TrickMaster resource into a table owned by a manager that is
 * created on first use and persists across scene loads. Awake fills the table inside the first
 * Instance access. Get and IsExist scan the rows linearly by trickId.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Linq;

public class TrickMaster : MasterBase {
	public int trickId { get; private set; }
	public string name { get; private set; }
	public string trigger { get; private set; }
	public bool isDefaultOpen { get; private set; }
}

public class TrickMasterTable : MasterTableBase<TrickMaster> {
	private static readonly string FilePath = "Master/TrickMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class TrickMasterManager : MonoBehaviour {
	private static TrickMasterManager _instance;
	public static TrickMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("TrickMasterManager").AddComponent<TrickMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private TrickMasterTable table;

	void Awake()
	{
		table = new TrickMasterTable();
		table.Load();
	}

	public List<TrickMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// Falls back to row 0 after logging when the id is absent.
	/// </summary>
	public TrickMaster Get(int trickId) {
		foreach (TrickMaster master in table.All) {
			if (trickId == master.trickId) {
				return master;
			}
		}
		Debug.Log("trickId " + trickId + " is not found!!!");
		return table.All[0];
	}

	/// <summary>
	/// Use this before Get to tell a real match from the row-0 fallback that Get returns for
	/// unknown ids.
	/// </summary>
	public bool IsExist(int trickId) {
		foreach (TrickMaster master in table.All) {
			if (trickId == master.trickId) {
				return true;
			}
		}
		return false;
	}
}
