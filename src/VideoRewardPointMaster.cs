/*
 * Loads video-reward rows from the Master/VideoRewardPointMaster resource into a manager that is
 * created on first use and survives scene loads. Rows are either drawn by weight over the whole
 * table or picked by their isForceFirst flag.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class VideoRewardPointMaster : MasterBase {
	public int pt { get; private set; }
	public int weight { get; private set; }
	public string se { get; private set; }
	public bool isForceFirst { get; private set; }
}

public class VideoRewardPointMasterTable : MasterTableBase<VideoRewardPointMaster> {
	private static readonly string FilePath = "Master/VideoRewardPointMaster";
	public void Load() {
		Load (FilePath);
	}
}

public class VideoRewardPointMasterManager : MonoBehaviour {
	private static VideoRewardPointMasterManager _instance;
	public static VideoRewardPointMasterManager Instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("VideoRewardPointMasterManager").AddComponent<VideoRewardPointMasterManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private VideoRewardPointMasterTable table;

	void Awake()
	{
		table = new VideoRewardPointMasterTable();
		table.Load();
	}

	public List<VideoRewardPointMaster> GetAll() {
		return table.All;
	}

	/// <summary>
	/// Sums every row's weight, rolls an integer in [0, total), and returns the first row whose
	/// running weight exceeds the roll. For weights 5, 3 and 2 the total is 10: rolls 0–4 give row
	/// 0, 5–7 give row 1, and 8–9 give row 2. Rows with weight 0 are never picked.
	/// </summary>
	public VideoRewardPointMaster GetRandomResult() {
		int maxWeight = 0;
		foreach (VideoRewardPointMaster master in table.All) {
			maxWeight += master.weight;
		}
		
		int pickup = UnityEngine.Random.Range(0, maxWeight);
		maxWeight = 0;
		foreach (VideoRewardPointMaster master in table.All) {
			maxWeight += master.weight;
			if (pickup < maxWeight) {
				return master;
			}
		}
		return table.All[0];
	}

	/// <summary>
	/// Returns the first flagged row in table order, or row 0 if no row is flagged.
	/// </summary>
	public VideoRewardPointMaster GetForceFirstResult() {
		foreach (VideoRewardPointMaster master in table.All) {
			if (master.isForceFirst) {
				return master;
			}
		}
		return table.All[0];
	}
}
