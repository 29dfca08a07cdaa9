using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Holds the rows of one master table, read from the JSON array in Resources/&lt;path&gt;.json.
/// </summary>
public class MasterTableBase<T> where T : MasterBase {
	public List<T> All { get; private set; }

	public void Load(string path) {
		TextAsset textAsset = Resources.Load<TextAsset>(path);
		All = JsonMapper.ToObject<List<T>>(textAsset.text);
	}
}
