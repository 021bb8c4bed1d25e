using UnityEngine;
using System.Globalization;

public class ProfileData
{
	private const string PrefsKey = "ProfileData";

	public static BestTimePair overallBestTime = new BestTimePair();
	public static BestTimePair[] tierBestTimes = new BestTimePair[5];

	private const int SaveVersion = 1;
	private const char SaveSeparator = ';';

	public static float TotalDistance { get; private set; }

	public static long TotalCash { get; private set; }
	public static long TotalPremium { get; private set; }

	public static long TotalUsedFuel { get; private set; }

	public static long TotalEarlyShifts { get; private set; }
	public static long TotalPerfectShifts { get; private set; }
	public static long TotalLateShifts { get; private set; }

	public static long TotalUsedBoosts { get; private set; }

	public static long TotalCarCash { get; private set; }
	public static long TotalCarPremium { get; private set; }

	public static long TotalUpgradeCash { get; private set; }
	public static long TotalUpgradePremium { get; private set; }

	private static void InitTierTimes()
	{
		for (int i = 0; i < tierBestTimes.Length; i++) {
			tierBestTimes[i] = new BestTimePair();
		}
	}

	public static void AddCash(int cash)
	{
		TotalCash += cash;
		TryReportTotalCash();
		TryReportTotalCashAchiev();
		Save();
	}

	public static void AddPremium(int premium)
	{
		TotalPremium += premium;
		Save();
	}

	public static void AddReward(Reward reward)
	{
		TotalCash += reward.Cash;
		TryReportTotalCash();
		TryReportTotalCashAchiev();
		TotalPremium += reward.PremiumCurrency;
		Save();
	}

	private static void TryReportTotalCash()
	{
		#if !UNITY_EDITOR
		GameServices.TryReportTotalCash(TotalCash);
		#endif
	}
	private static void TryReportTotalCashAchiev()
	{
		#if !UNITY_EDITOR
		AchievementManager.Instance.CashEarned(TotalCash);
		#endif
	}

	public static void AddDistance(RaceDistance distance)
	{
		if (distance == RaceDistance.Half)
			TotalDistance += 0.5f; // increase is in whole miles
		else
			TotalDistance += 0.25f;
	}

	public static void AddShifts(int earlyShifts, int perfectShifts, int lateShifts)
	{
		TotalEarlyShifts += earlyShifts;
		TotalPerfectShifts += perfectShifts;
		TotalLateShifts += lateShifts;
	}

	public static void AddPowerBoost()
	{
		TotalUsedBoosts++;
	}

	public static bool RaceCompleted(RaceDistance distance, int time, int tier, string carId)
	{
		AddDistance(distance);
		bool overall = overallBestTime.TrySetBest(distance, time),
			bestForTier = tierBestTimes[tier - 1].TrySetBest(distance, time),
			bestForCar = CarManager.Instance.GetPlayerCar(carId).TrySettingBestTime(distance, time);

		Save();

		#if !UNITY_EDITOR
		// Try to report to GPGS
		GameServices.TryReportTimeAndDistance (time, tier, carId, distance, TotalDistance, overall);
		#endif

		return overall || bestForTier || bestForCar;
	}

	public static void RaceWonWithCar(string carId)
	{
		if (carId.Equals("51"))
			AchievementManager.Instance.HyperionRaceWon();
	}

	public static void FuelUsed(int units)
	{
		TotalUsedFuel += units;
		Save();
		AdManager.ConfigureAdSystem();
	}

	public static void AddCarCashSpent(int cash)
	{
		TotalCarCash += cash;
		Save();
	}

	public static void AddCarPremiumSpent(int premium)
	{
		TotalCarPremium += premium;
		Save();
	}

	public static void AddUpgradeCashSpent(int cash)
	{
		TotalUpgradeCash += cash;
		Save();
	}

	public static void AddUpgradePremiumSpent(int premium)
	{
		TotalUpgradePremium += premium;
		Save();
	}

	public static void Save()
	{
		SaveManager.Instance.SetString(PrefsKey, GetSaveString());
	}

	public static string GetSaveString()
	{
		System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();

		dict.Add("version", SaveVersion.ToString());
		dict.Add("totalDist", TotalDistance.ToString(CultureInfo.InvariantCulture));
		dict.Add("totalCash", TotalCash.ToString());
		dict.Add("totalPremium", TotalPremium.ToString());

		dict.Add("bestOverall", overallBestTime.ToSaveString());
		for (int i = 0; i < tierBestTimes.Length; i++)
			dict.Add("tierBest" + (i + 1), tierBestTimes[i].ToSaveString());

		dict.Add("totalFuel", TotalUsedFuel.ToString());

		dict.Add("totalEarly", TotalEarlyShifts.ToString());
		dict.Add("totalPerfects", TotalPerfectShifts.ToString());
		dict.Add("totalLates", TotalLateShifts.ToString());

		dict.Add("totalBoosts", TotalUsedBoosts.ToString());

		dict.Add("totalCarCash", TotalCarCash.ToString());
		dict.Add("totalCarPremium", TotalCarPremium.ToString());

		dict.Add("totalUpgradeCash", TotalUpgradeCash.ToString());
		dict.Add("totalUpgradePremium", TotalUpgradePremium.ToString());

		return Helper.DictionaryToString<string>(dict, SaveSeparator);
	}

	private static void Reset ()
	{
		InitTierTimes ();
		AddPremium(PlayerData.PremiumCurrency);
	}

	public static void Load ()
	{
		Load(SaveManager.Instance.GetString(PrefsKey));
	}

	public static void Load (string savedString)
	{
		if (!string.IsNullOrEmpty (savedString)) {
			try{
				System.Collections.Generic.Dictionary<string, string> dict = Helper.ParseStringToDictionary (savedString, SaveSeparator);

				TotalDistance = float.Parse( dict["totalDist"], CultureInfo.InvariantCulture );
				TotalCash = long.Parse (dict["totalCash"]);
				TotalPremium = long.Parse (dict ["totalPremium"]);

				overallBestTime = new BestTimePair(dict["bestOverall"]);
				for (int i = 0; i < tierBestTimes.Length; i++)
					tierBestTimes[i] = new BestTimePair(dict["tierBest" + (i + 1)]);

				if(dict.ContainsKey("totalFuel")) TotalUsedFuel = long.Parse(dict["totalFuel"]);
				if(dict.ContainsKey("totalEarly")) TotalEarlyShifts = long.Parse(dict["totalEarly"]);
				if(dict.ContainsKey("totalPerfects")) TotalPerfectShifts = long.Parse(dict["totalPerfects"]);
				if(dict.ContainsKey("totalLates")) TotalLateShifts = long.Parse(dict["totalLates"]);
				if(dict.ContainsKey("totalBoosts")) TotalUsedBoosts  = long.Parse(dict["totalBoosts"]);
				if(dict.ContainsKey("totalCarCash")) TotalCarCash  = long.Parse(dict["totalCarCash"]);
				if(dict.ContainsKey("totalCarPremium")) TotalCarPremium  = long.Parse(dict["totalCarPremium"]);
				if(dict.ContainsKey("totalUpgradeCash")) TotalUpgradeCash  = long.Parse(dict["totalUpgradeCash"]);
				if(dict.ContainsKey("totalUpgradePremium")) TotalUpgradePremium  = long.Parse(dict["totalUpgradePremium"]);

			} catch (System.Exception) {
				InitTierTimes();
				return;
			}

		} else 
			Reset ();

	}
}
