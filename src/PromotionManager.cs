using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The offers made to the player: the free fuel refill, given once; the starter pack, one at a
/// time, chosen for the player's tier and offered for the pack's time, then until the player lets
/// it go; the boss car of a beaten tier, offered once; and the boss cars not bought, which stay on
/// special promotion at the dealer.
/// </summary>
public class PromotionManager
{
	private const string PrefsKey = "PromotionManager";
	private const char SaveSeparator = ';';
	private const char ListSeparator = ',';
	/// <summary>
	/// Sessions from one starter pack prompt to the next.
	/// </summary>
	private const int StarterPackPromptSessions = 3;

	/// <summary>
	/// The boss car offered for beating each tier, tier 1 first, as BossCarPane shows them.
	/// </summary>
	static readonly string[] BossCarIds = { "66", "67", "68", "69", "70" };

	public static PromotionManager Instance { get; private set; }

	public bool FreeFuelRefillUsed { get; private set; }

	public string currentStarterPackId { get; private set; }

	/// <summary>
	/// Epoch seconds at which the current starter pack was offered.
	/// </summary>
	long starterPackStart;
	bool newStarterPackPending;
	int counterResetSession = -StarterPackPromptSessions;
	List<string> offeredStarterPacks = new List<string>();
	int bossCarShownTier;
	static bool specialPromoPrompted;

	/// <summary>
	/// Reads the save after the player's state is loaded. A starter pack that no longer fits the
	/// player is changed here, and the change is left pending for the main menu to announce.
	/// </summary>
	public static void Load()
	{
		Instance = new PromotionManager();
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (!string.IsNullOrEmpty(saved))
		{
			Dictionary<string, string> dict = Helper.ParseStringToDictionary(saved, SaveSeparator);
			Instance.FreeFuelRefillUsed = dict["freeFuel"] == "1";
			Instance.currentStarterPackId = dict["pack"].Length > 0 ? dict["pack"] : null;
			Instance.starterPackStart = long.Parse(dict["packStart"], CultureInfo.InvariantCulture);
			Instance.newStarterPackPending = dict["packNew"] == "1";
			Instance.counterResetSession = int.Parse(dict["counterReset"]);
			if (dict["offered"].Length > 0)
				Instance.offeredStarterPacks.AddRange(dict["offered"].Split(ListSeparator));
			Instance.bossCarShownTier = int.Parse(dict["bossShown"]);
		}

		if (Instance.HasStarterPackActive())
		{
			string before = Instance.currentStarterPackId;
			Instance.GetNewStarterPack(false, true);
			if (Instance.HasStarterPackActive() && Instance.currentStarterPackId != before)
			{
				Instance.newStarterPackPending = true;
				Instance.Save();
			}
		}
	}

	void Save()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("freeFuel", FreeFuelRefillUsed.ToBit().ToString());
		dict.Add("pack", currentStarterPackId ?? string.Empty);
		dict.Add("packStart", starterPackStart.ToString(CultureInfo.InvariantCulture));
		dict.Add("packNew", newStarterPackPending.ToBit().ToString());
		dict.Add("counterReset", counterResetSession.ToString());
		dict.Add("offered", string.Join(ListSeparator.ToString(), offeredStarterPacks));
		dict.Add("bossShown", bossCarShownTier.ToString());
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
	}

	public void MarkFreeFuelUsed()
	{
		FreeFuelRefillUsed = true;
		Save();
	}

	#region Starter pack

	/// <summary>
	/// Sessions left until the starter pack is brought up again; 0 when it is due.
	/// </summary>
	public int starterPackPromptCounter
	{
		get { return Mathf.Max(0, StarterPackPromptSessions - (GameSessionInfo.sessionNumber - counterResetSession)); }
	}

	public void ResetStarterPackCounter()
	{
		counterResetSession = GameSessionInfo.sessionNumber;
		Save();
	}

	public bool HasStarterPackActive()
	{
		return CurrentStarterPack != null;
	}

	public bool HasNewStarterPackPending()
	{
		return newStarterPackPending && HasStarterPackActive();
	}

	public void MarkNewStarterPackShown()
	{
		newStarterPackPending = false;
		Save();
	}

	/// <summary>
	/// Seconds left of the current pack's time, below 0 once it has run out; 0 without a pack.
	/// </summary>
	public int SecondsUntilCurrentPackEnd
	{
		get
		{
			StarterPackData pack = CurrentStarterPack;
			if (pack == null)
				return 0;
			return (int)(starterPackStart + pack.time - Now());
		}
	}

	/// <summary>
	/// Offers another pack that fits the player; with onlyIfNotViable a current pack that still
	/// fits is kept. A pack offered before comes again only when it is a consumable (currency only)
	/// and allowConsumable is set. A current pack that no longer fits and has nothing to replace it
	/// is taken off. Offering a pack starts its time and the prompt counter.
	/// </summary>
	public void GetNewStarterPack(bool allowConsumable, bool onlyIfNotViable)
	{
		StarterPackData current = CurrentStarterPack;
		bool currentFits = current != null && IsViable(current);
		if (currentFits && onlyIfNotViable)
			return;

		StarterPackData pack = Array.Find(GameData.instance.shopData.starterPacks, p =>
			p != current && IsViable(p) && (!offeredStarterPacks.Contains(p.id) || (allowConsumable && p.IsConsumable())));
		if (pack != null)
		{
			currentStarterPackId = pack.id;
			starterPackStart = Now();
			if (!offeredStarterPacks.Contains(pack.id))
				offeredStarterPacks.Add(pack.id);
			counterResetSession = GameSessionInfo.sessionNumber;
			Save();
		}
		else if (current != null && !currentFits)
		{
			ClearStarterPack();
		}
	}

	/// <summary>
	/// Ends the offer of the current pack, bought or let go.
	/// </summary>
	public void ClearStarterPack()
	{
		currentStarterPackId = null;
		newStarterPackPending = false;
		Save();
	}

	StarterPackData CurrentStarterPack
	{
		get
		{
			if (string.IsNullOrEmpty(currentStarterPackId))
				return null;
			return Array.Find(GameData.instance.shopData.starterPacks, p => p.id == currentStarterPackId);
		}
	}

	/// <summary>
	/// A pack fits a player of its tier who lacks what it gives: no car of the tier yet when it
	/// asks for that, not its car, not unlimited fuel if it gives it (and unlimited fuel if it asks
	/// for it), and more cash spent on cars and upgrades than it asks for.
	/// </summary>
	static bool IsViable(StarterPackData pack)
	{
		int tier = RaceManager.Instance.ClampedUnlockedTier;
		if (pack.tier != tier)
			return false;
		if (pack.needsCarFromCurrentTier && CarManager.Instance.GetPlayerCarCountForTier(tier) > 0)
			return false;
		if (pack.HasCar() && CarManager.Instance.GetPlayerCar(pack.carId) != null)
			return false;
		if (pack.playerHasEndlessEnergy && !PlayerData.UnlimitedFuel)
			return false;
		if (pack.HasUnlimitedFuel() && PlayerData.UnlimitedFuel)
			return false;
		if (pack.needsCashSpent && ProfileData.TotalCarCash + ProfileData.TotalUpgradeCash <= pack.needsCashSpentMoreThanAmount)
			return false;
		return true;
	}

	#endregion

	#region Boss car and special promotion

	/// <summary>
	/// The beaten tier whose boss car is still to be offered: the highest tier whose boss races
	/// are all won, if its car has not been offered and the player does not have it. Null
	/// otherwise.
	/// </summary>
	public int? PendingBossCarTier
	{
		get
		{
			int tier = GetHighestBeatenBossTier();
			if (tier > bossCarShownTier && IsBossCarForSale(tier))
				return tier;
			return null;
		}
	}

	public void MarkBossCarShown()
	{
		bossCarShownTier = Mathf.Max(bossCarShownTier, GetHighestBeatenBossTier());
		Save();
	}

	/// <summary>
	/// True while a boss car that has been offered is not the player's.
	/// </summary>
	public bool HasAnySpecialPromotion()
	{
		return SpecialPromotionTier != null;
	}

	/// <summary>
	/// The first beaten tier whose boss car has been offered and is not the player's; null when none.
	/// </summary>
	public int? SpecialPromotionTier
	{
		get
		{
			for (int tier = 1; tier <= bossCarShownTier; tier++)
			{
				if (IsBossCarForSale(tier))
					return tier;
			}
			return null;
		}
	}

	public static string GetBossCarId(int tier)
	{
		return BossCarIds[tier - 1];
	}

	/// <summary>
	/// True at most once a session, while there is a special promotion: the caller prompts for it
	/// right away.
	/// </summary>
	public bool IsEligibleForSpecialPromo()
	{
		if (specialPromoPrompted || !HasAnySpecialPromotion())
			return false;
		specialPromoPrompted = true;
		return true;
	}

	static int GetHighestBeatenBossTier()
	{
		for (int tier = Math.Min(BossCarIds.Length, RaceManager.Instance.TierCount); tier >= 1; tier--)
		{
			BossRaceGroup group = RaceManager.Instance.GetTierData(tier).bossRaceGroup;
			if (group.MaxStep > 0 && !group.CanRace())
				return tier;
		}
		return 0;
	}

	static bool IsBossCarForSale(int tier)
	{
		string carId = GetBossCarId(tier);
		return CarManager.Instance.GetCar(carId) != null && CarManager.Instance.GetPlayerCar(carId) == null;
	}

	#endregion

	static long Now()
	{
		return DateTime.Now.toEpochTime();
	}
}
