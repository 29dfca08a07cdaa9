/*
 * Loads item rows from the Master/ItemMaster resource and serves them through a manager that is
 * created on first use and persists across scenes. The table is loaded in Awake during the first
 * Instance access. Items are grouped by walkId, which links each one to a walk destination.
 * GetRandomItem draws from one group using each row's weight.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ItemMaster : MasterBase {
	public int itemId { get; private set; }
	public int rarity { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public int walkId { get; private set; }
	public int weight { get; private set; }
}

public class ItemMasterTable : MasterTableBase<ItemMaster> {
	private static readonly string FilePath = "Master/ItemMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class ItemMasterManager : MonoBehaviour {
	private static ItemMasterManager _instance;
	public static ItemMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("ItemMasterManager").AddComponent<ItemMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private ItemMasterTable table;

	void Awake()
	{
		table = new ItemMasterTable();
		table.Load();
	}

	public List<ItemMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// An unknown id falls back to row 0 without logging.
	/// </summary>
	public ItemMaster Get(int itemId) {
		foreach (ItemMaster master in table.All) {
			if (itemId == master.itemId) {
				return master;
			}
		}
		return table.All[0];
	}

	/// <summary>
	/// Weighted pick: the first pass sums the weights of the destination's items, and the second
	/// pass walks the running total until it exceeds the roll. With weights 3 and 1 the roll is
	/// 0..3 (the upper bound is exclusive for ints), so 0–2 pick the first item and 3 picks the
	/// second. If no item matches, the second loop has nothing to return, and row 0 of the whole
	/// table comes back.
	/// </summary>
	public ItemMaster GetRandomItem(int walkId) {
		List<ItemMaster> itemMasterList = new List<ItemMaster>();
		int maxWeight = 0;
		foreach (ItemMaster master in table.All) {
			if (walkId == master.walkId) {
				itemMasterList.Add(master);
				maxWeight += master.weight;
			}
		}
		int random = UnityEngine.Random.Range(0, maxWeight);
		maxWeight = 0;
		foreach (ItemMaster master in itemMasterList) {
			maxWeight += master.weight;
			if (random < maxWeight) {
				return master;
			}
		}
		return table.All[0];
	}

	/// <summary>
	/// Returns a new list in table order, which is empty when nothing matches, so callers may
	/// change it freely.
	/// </summary>
	public List<ItemMaster> GetItemListFromWalkId(int walkId) {
		List<ItemMaster> returnList = new List<ItemMaster>();
		foreach (ItemMaster master in table.All) {
			if (walkId == master.walkId) {
				returnList.Add(master);
			}
		}
		return returnList;
	}
}
