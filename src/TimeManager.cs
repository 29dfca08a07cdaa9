using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps dates in PlayerPrefs as ISO 8601 strings; a key never stamped, or reset, reads as long past.
/// </summary>
public static class TimeManager
{
	/// <summary>Stamps now, less the passedSec seconds that already count toward the next step.</summary>
	public static void updateLastSaveDate(string key, double passedSec = 0)
	{
		PlayerPrefs.SetString(key, DateTime.UtcNow.AddSeconds(-passedSec).ToString("o"));
		PlayerPrefs.Save();
	}

	public static double getPassedSecFromLastSaveDate(string key)
	{
		DateTime lastSaveDate;
		if (!DateTime.TryParse(PlayerPrefs.GetString(key, string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastSaveDate))
		{
			lastSaveDate = DateTime.MinValue;
		}
		return (DateTime.UtcNow - lastSaveDate.ToUniversalTime()).TotalSeconds;
	}

	public static void resetLastSaveDate(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
