/*
 * One shared object for the game's settings. Each int property reads and writes a PlayerPrefs key
 * of its own name, so those values live in PlayerPrefs and not in the object. The two bool fields
 * are held only in memory and start false. Save calls PlayerPrefs.Save to write the values out.
 */
using UnityEngine;

public class SingletonPlayerPref
{
	public static readonly SingletonPlayerPref Instance = new SingletonPlayerPref();

	public bool VideoRewardShown;
	public bool ShouldShowLeaderboard;

	public int NoAdsPurchased
	{
		get { return PlayerPrefs.GetInt("NoAdsPurchased"); }
		set { PlayerPrefs.SetInt("NoAdsPurchased", value); }
	}

	public int UnlockAllPurchased
	{
		get { return PlayerPrefs.GetInt("UnlockAllPurchased"); }
		set { PlayerPrefs.SetInt("UnlockAllPurchased", value); }
	}

	public int SoundOption
	{
		// Unlike the other keys, a missing SoundOption reads as 1 rather than 0.
		get { return PlayerPrefs.GetInt("SoundOption", 1); }
		set { PlayerPrefs.SetInt("SoundOption", value); }
	}

	public int PlayerConnected
	{
		get { return PlayerPrefs.GetInt("PlayerConnected"); }
		set { PlayerPrefs.SetInt("PlayerConnected", value); }
	}

	public int PlayerConnectionAttemps
	{
		get { return PlayerPrefs.GetInt("PlayerConnectionAttemps"); }
		set { PlayerPrefs.SetInt("PlayerConnectionAttemps", value); }
	}

	public int Badge
	{
		get { return PlayerPrefs.GetInt("Badge"); }
		set { PlayerPrefs.SetInt("Badge", value); }
	}

	public int HighScore
	{
		get { return PlayerPrefs.GetInt("HighScore"); }
		set { PlayerPrefs.SetInt("HighScore", value); }
	}

	public void UnlockPlayer(int index)
	{
		// Each index gets its own key, e.g. index 3 writes PlayerUnlocked3 = 1, and this class has
		// no getter for these keys.
		PlayerPrefs.SetInt("PlayerUnlocked" + index, 1);
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}
}
