using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's points, kept in PlayerPrefs; 0 at first.
/// </summary>
public static class GameMoney
{
	const string GAME_MONEY_SAVE_KEY = "GAME_MONEY_SAVE_KEY";

	public static decimal Get()
	{
		return decimal.Parse(PlayerPrefs.GetString(GAME_MONEY_SAVE_KEY, "0"), CultureInfo.InvariantCulture);
	}

	public static void Set(decimal money)
	{
		PlayerPrefs.SetString(GAME_MONEY_SAVE_KEY, money.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	public static void Add(decimal money)
	{
		Set(Get() + money);
	}

	/// <summary>
	/// A balance short of money is left as it is, and false is returned.
	/// </summary>
	public static bool Use(decimal money)
	{
		if (Get() < money)
		{
			return false;
		}
		Set(Get() - money);
		return true;
	}
}
