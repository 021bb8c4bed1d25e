/*
 * Static analytics counters, each stored in PlayerPrefs under its own key. A getter returns 0 for
 * a key that was never set. Every setter writes the value and then calls PlayerPrefs.Save. As a
 * result, an increment such as TotalShopVisits++ reads the value, writes it and saves to storage
 * in one statement.
 */
using UnityEngine;

public class AdditionalAnalyticsData : MonoBehaviour 
{
	public static int TotalRefillsBought
	{
		get { return PlayerPrefs.GetInt("AADRefills"); }
		set
		{
			PlayerPrefs.SetInt("AADRefills", value);
			PlayerPrefs.Save();
		}
	}

	public static int TotalMechanicBoosts1Bought
	{
		get { return PlayerPrefs.GetInt("AADMech1"); }
		set
		{
			PlayerPrefs.SetInt("AADMech1", value);
			PlayerPrefs.Save();
		}
	}

	public static int TotalMechanicBoosts2Bought
	{
		get { return PlayerPrefs.GetInt("AADMech2"); }
		set
		{
			PlayerPrefs.SetInt("AADMech2", value);
			PlayerPrefs.Save();
		}
	}

	public static int TotalMechanicBoosts3Bought
	{
		get { return PlayerPrefs.GetInt("AADMech3"); }
		set
		{
			PlayerPrefs.SetInt("AADMech3", value);
			PlayerPrefs.Save();
		}
	}

	public static int TotalStarterPacksPurchases
	{
		get { return PlayerPrefs.GetInt("AADStarterPacks"); }
		set
		{
			PlayerPrefs.SetInt("AADStarterPacks", value);
			PlayerPrefs.Save();
		}
	}

	public static int TotalShopVisits
	{
		get { return PlayerPrefs.GetInt("AADShopVisits"); }
		set
		{
			PlayerPrefs.SetInt("AADShopVisits", value);
			PlayerPrefs.Save();
		}
	}
}
