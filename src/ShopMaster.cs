/*
 * Loads shop rows from the Master/ShopMaster resource and exposes them through a manager that is
 * created on first use and survives scene loads. The table is filled in Awake before Instance
 * first returns. Get scans the rows in order.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ShopMaster : MasterBase {
	public int shopId { get; private set; }
	public string categoryTitle { get; private set; }
	public string name { get; private set; }
	public string type { get; private set; }
	public int typeId { get; private set; }
	public int price { get; private set; }
}

public class ShopMasterTable : MasterTableBase<ShopMaster> {
	private static readonly string FilePath = "Master/ShopMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class ShopMasterManager : MonoBehaviour {
	private static ShopMasterManager _instance;
	public static ShopMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("ShopMasterManager").AddComponent<ShopMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private ShopMasterTable table;

	void Awake()
	{
		table = new ShopMasterTable();
		table.Load();
	}

	public List<ShopMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// A missing shopId is logged and answered with row 0, so callers always get a row unless the
	/// table is empty, in which case the index throws.
	/// </summary>
	public ShopMaster Get(int shopId) {
		foreach (ShopMaster master in table.All) {
			if (shopId == master.shopId) {
				return master;
			}
		}
		Debug.Log("shopId " + shopId + " is not found!!!");
		return table.All[0];
	}
}
