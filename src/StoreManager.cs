/*
 * Connects the billing callbacks to the game's reward logic. A completed purchase, a forced grant
 * or a restored grant becomes currency, fuel perks or cars, which are then reported to analytics
 * and announced through ItemPurchasedEvent. Init must run first: it subscribes the handlers,
 * starts Unibill and loads the saved running total of reference cost. AwardItem is the one path
 * every grant takes. It tests the item id against shop currency items, the two fuel ids, boss car
 * ids, starter packs and finally special packs, in that order. While isBeingRestored is true, only
 * the grant itself runs, so restored items add no cost, analytics or history.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Unibill;

public class StoreManager : MonoBehaviour
{
	/// <summary>
	/// Key under which Save and Load keep totalPurchasedCost as an invariant-culture float string.
	/// </summary>
	private const string TotalPurchasedPrefsKey = "iaptotal";

	/// <summary>
	/// Raised at the end of every AwardItem with the item id and 0, and by the two-argument
	/// ForcePurchaseItem with a caller-chosen id and value.
	/// </summary>
	public static event Action<string, int> ItemPurchasedEvent;
	public static event Action Initd;

	/// <summary>
	/// Running sum of shop reference costs, not store prices, for grants made outside a restore;
	/// each AddPurchaseCost writes it straight to storage.
	/// </summary>
	public static float totalPurchasedCost;

	private static bool isReady = false, purchasesInitialized = false, isBeingRestored = false;

	/// <summary>
	/// Count of grants per item id for this run only; it is never saved and skips restored items.
	/// </summary>
	private static Dictionary<string, int> history = new Dictionary<string, int>();

	#region Initialization

	public static bool PurchasesInitialized {
		get {
			return purchasesInitialized;
		}
	}

	/// <summary>
	/// Init should run once, because each call adds the handlers again with +=, and a double
	/// subscription would run AwardItem twice per purchase. isReady is set before Unibill reports
	/// back, so PurchaseItem works from this point on.
	/// </summary>
	public static void Init ()
	{
		isReady = true;
		Unibiller.onBillerReady += Initialized;
		Unibiller.onPurchaseComplete += ItemPurchaseSucceeded;
		Unibiller.onPurchaseFailed += ItemPurchaseFailed;
		Unibiller.onTransactionsRestored += RestorePurchasesFinished;
		Unibiller.Initialise(null);
		
		// Load runs straight after Initialise starts, without waiting for the ready callback,
		// because the saved total does not depend on the store.
		Load();
	}
	
	/// <summary>
	/// Whatever state Unibill reports, isReady ends true and purchasesInitialized is set, and then
	/// Initd subscribers are told.
	/// </summary>
	private static void Initialized (UnibillState state)
	{
		isReady = state == UnibillState.SUCCESS;
		isReady = true;
		purchasesInitialized = true;
		if (Initd != null)
			Initd();
	}

	#endregion


	#region Purchasing

	private static void ItemPurchaseSucceeded (PurchasableItem item)
	{
		// Store completions pass the receipt on to ReportIAPToAnalytics, while forced grants pass
		// null.
		AwardItem(item.Id, item.receipt);
	}

	private static void ItemPurchaseCancelled(PurchasableItem item)
	{
	}

	private static void ItemPurchaseFailed(Unibill.PurchaseFailedEvent item)
	{
		foreach (UnibillError error in Unibiller.Errors) {
		}
	}

	public static void PurchaseItem(string itemId)
	{
		// If Init has not run yet, the request is dropped with no callback.
		if (isReady) {
			ReportIAPAttemptToAnalytics(itemId);
			Unibiller.initiatePurchase(itemId);
		} else {

		}
	}

	/// <summary>
	/// Price text, price amount and ISO currency come from Unibill's own record for the id, so they
	/// show the store's localised data, not the shop reference costs used for analytics.
	/// </summary>
	public static string GetPriceStringFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).localizedPriceString;
	}
	
	public static decimal GetPriceFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).priceInLocalCurrency;
	}

	public static string GetCurrencyCodeFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).isoCurrencySymbol;
	}

	#endregion


	#region Awarding

	/// <summary>
	/// Grants the item with no receipt, so it counts cost, analytics and history like a real
	/// purchase unless a restore is running.
	/// </summary>
	public static void ForcePurchaseItem(string itemID)
	{
		AwardItem(itemID);
	}

	/// <summary>
	/// Only raises ItemPurchasedEvent; nothing is granted, saved or reported.
	/// </summary>
	public static void ForcePurchaseItem(string displayId, int actualValue)
	{
		if (ItemPurchasedEvent != null)
			ItemPurchasedEvent(displayId, actualValue);
	}

	public static void AwardItem (string itemID)
	{
		AwardItem (itemID, null);
	}

	/// <summary>
	/// Branches are tried in order and the first match wins, so an id found in sd.items never
	/// reaches the later checks. After any branch, even when nothing matched, the event fires,
	/// history grows outside restores and PlayerData.SetPremium runs.
	/// </summary>
	public static void AwardItem (string itemID, string receipt)
	{
		ShopData sd = GameData.instance.shopData;
		int bundleId = -1;

		if (sd.items.ContainsKey(itemID)) {
			// item is in the standard shop i.e. is a pile of currency
			var item = sd.items[itemID];

			// The bonus freeAmount is added on top of the base amount, but the popup shows only
			// item.amount.
			Reward currentReward = item.amount + item.freeAmount;
			PlayerData.AddReward(currentReward);
			// ProfileData adds the same reward to its lifetime cash and premium totals and saves
			// them.
			ProfileData.AddReward(currentReward);
			
			if (CanShowPopup())
				PopupManager.CreateIAPSuccessPopup(item.amount);

			// check if should refill too
			if (!string.IsNullOrEmpty(item.extra) && item.extra.Contains("refill"))
			{
				PlayerData.RefillFuel();
			}

			// Currency from a restored item is granted again, but no cost or analytics are counted
			// for it.
			if (!isBeingRestored) {
				GameSessionInfo.iapsBought++;
				ReportIAPToAnalytics(itemID, item.referenceCost, receipt);
				ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(item.referenceCost);
			}
		} else if (itemID == "ext_fuel") {
			// extend fuel tank
			PlayerData.SetTankExtended();

			if (CanShowPopup())
				PopupManager.CreateIAPTankSuccessPopup();

			if (!isBeingRestored) {
				GameSessionInfo.iapsBought++;
				ReportIAPToAnalytics(itemID, sd.extFuelReferenceCost, receipt);
				ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(sd.extFuelReferenceCost);
			}
		} else if (itemID == "unlimited_fuel") {
			// unlimited fuel is on!
			PlayerData.SetUnlimitedFuel();

			if (!isBeingRestored) {
				GameSessionInfo.iapsBought++;
				ReportIAPToAnalytics(itemID, sd.unlFuelReferenceCost, receipt);
				ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(sd.unlFuelReferenceCost);
			}
		} else if (itemID.Contains("bosscar")) {
			// Contains matches "bosscar" anywhere in the id, and Replace strips the prefix, so
			// "bosscar_3" gives "3", buys car "68" and sets index 2. A suffix outside 1 to 5 buys
			// nothing and leaves index 0, so the first boss car's reference cost is reported.
			string carIdentifierAfterBosscar = itemID.Replace("bosscar_", string.Empty);
			int bossCarIndex = 0;
			switch (carIdentifierAfterBosscar)
			{
				case "1":
					var car66_data = CarManager.Instance.GetCar("66");
					CarManager.Instance.BuyCar("66", true, car66_data.colorIds[0], true);
					bossCarIndex = 0;
					break;
				case "2":
					var car67_data = CarManager.Instance.GetCar("67");
					CarManager.Instance.BuyCar("67", true, car67_data.colorIds[0], true);
					bossCarIndex = 1;
					break;
				case "3":
					var car68_data = CarManager.Instance.GetCar("68");
					CarManager.Instance.BuyCar("68", true, car68_data.colorIds[0], true);
					bossCarIndex = 2;
					break;
				case "4":
					var car69_data = CarManager.Instance.GetCar("69");
					CarManager.Instance.BuyCar("69", true, car69_data.colorIds[0], true);
					bossCarIndex = 3;
					break;
				case "5":
					var car70_data = CarManager.Instance.GetCar("70");
					CarManager.Instance.BuyCar("70", true, car70_data.colorIds[0], true);
					bossCarIndex = 4;
					break;
			}
			
			if (!isBeingRestored) {
				GameSessionInfo.iapsBought++;
				ReportIAPToAnalytics(itemID, sd.bossCarReferenceCosts[bossCarIndex], receipt);
				ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(sd.bossCarReferenceCosts[bossCarIndex]);
			}
		} else if ((bundleId = Array.FindIndex(sd.starterPacks, (StarterPackData sp) => {
			return sp.id == itemID;
		})) != -1) {
			// one of the starter pack items purchased
			StarterPackData sp = sd.starterPacks[bundleId];
			// The car and unlimited fuel are granted even during a restore, while the pack
			// currencies below are not.
			if (sp.HasCar()) {
				var car_data = CarManager.Instance.GetCar(sp.carId);
				CarManager.Instance.BuyCar(sp.carId, true, car_data.colorIds[0], true);
			}

			if (sp.HasUnlimitedFuel()) {
				PlayerData.SetUnlimitedFuel();
			}
			
			if (!isBeingRestored) {
				if (sp.HasCurrency1()) {
					// A Cash currency goes in the first Reward slot and any other type in the
					// second, so an amount of 500 of a non-Cash type gives new Reward(0, 500, 0).
					Reward rew = (sp.currency1.type == CurrencyType.Cash ? new Reward(sp.currency1.amount, 0, 0)
					                                                : new Reward(0, sp.currency1.amount, 0)
					              );
					PlayerData.AddReward(rew);
					ProfileData.AddReward(rew);
				}

				if (sp.HasCurrency2()) {
					Reward rew2 = (sp.currency2.type == CurrencyType.Cash ? new Reward(sp.currency2.amount, 0, 0)
					                                                : new Reward(0, sp.currency2.amount, 0)
					              );
					PlayerData.AddReward(rew2);
					ProfileData.AddReward(rew2);
				}

				// generic data about purchases
				GameSessionInfo.iapsBought++;
				AdditionalAnalyticsData.TotalStarterPacksPurchases++;
				ReportPackPurchaseToAnalytics(sp.id);
				ReportIAPToAnalytics(itemID, sp.referenceCost, receipt);
				AddPurchaseCost(sp.referenceCost);
			}

		} else {
			// finally check if it's super pack
			string packName = itemID.Replace("_cash", string.Empty).Replace("_gold", string.Empty).Replace("_combo", string.Empty);
			if (sd.specialItems.ContainsKey(packName))
			{
				ShopData.SpecialItem specialPack = sd.specialItems[packName];
				Reward superPackReward = specialPack.GetRewardById(itemID);
				PlayerData.AddReward(superPackReward);
				ProfileData.AddReward(superPackReward);
				
				if (CanShowPopup())
					PopupManager.CreateIAPSuccessPopup(superPackReward);

				// check if should refill too
				PlayerData.RefillFuel();
				
				if (!isBeingRestored) {
					GameSessionInfo.iapsBought++;
					ReportIAPToAnalytics(itemID, specialPack.referenceCost, receipt);
					ReportNormalPurchaseToAnalytics(itemID);
					AddPurchaseCost(specialPack.referenceCost);
				}
			} else {
			}
		}

		if (ItemPurchasedEvent != null)
			ItemPurchasedEvent(itemID, 0);

		if (!isBeingRestored) {
			if (history.ContainsKey(itemID))
				history[itemID]++;
			else
				history.Add(itemID, 1);
		}
		
		PlayerData.SetPremium();
	}

	#endregion


	#region Restoring

	/// <summary>
	/// Each call saves at once, so the total is stored without waiting for another save.
	/// </summary>
	private static void AddPurchaseCost(float cost)
	{
		totalPurchasedCost += cost;
		Save();
	}

	public static void RestorePurchases ()
	{
		// The flag stays true until Unibill calls RestorePurchasesFinished, whether or not the
		// restore succeeded.
		isBeingRestored = true;
		Unibiller.restoreTransactions ();
	}
	
	private static void RestorePurchasesFinished (bool success)
	{
		isBeingRestored = false;
	}

	#endregion


	#region Saving and loading

	private static void Save()
	{
		SaveManager.Instance.SetString(TotalPurchasedPrefsKey, totalPurchasedCost.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// If float.Parse rejects the stored value or throws for any other reason, the total falls back
	/// to 0.
	/// </summary>
	public static void Load ()
	{
		try
		{
			totalPurchasedCost = float.Parse(SaveManager.Instance.GetString(TotalPurchasedPrefsKey), CultureInfo.InvariantCulture );
		}
		catch {
			totalPurchasedCost = 0;
		}
	}

	#endregion


	#region Analytics

	/// <summary>
	/// The click is reported only when Unibill knows the id, and the event carries the store
	/// LocalId rather than the item id.
	/// </summary>
	private static void ReportIAPAttemptToAnalytics(string itemId)
	{
		var boughtItem = Unibiller.GetPurchasableItemById(itemId);
		if (boughtItem != null)
		{
			SocialMedia.instance.ReportEvent("shop_item_clicked",
			                                 new Dictionary<string, object>{
													{"bundle_id", boughtItem.LocalId}
				});
		}
		else {
		}
	}

	/// <summary>
	/// Every reporter receives the reference cost with a fixed "USD" code, not the local store
	/// price. The store record adds only LocalId, name and purchase type, and when Unibill has no
	/// record, only the transaction report is sent.
	/// </summary>
	private static void ReportIAPToAnalytics (string itemId, float decimalPrice, string receipt)
	{
		Analytics.ReportTransaction(itemId, (decimal)decimalPrice, receipt);

		var boughtItem = Unibiller.GetPurchasableItemById(itemId);
		if (boughtItem != null)
		{
			SocialMedia.instance.ReportPurchaseEvent(decimalPrice, "USD",
			                                         new Dictionary<string, object>{
				                                         {"bundle_id", boughtItem.LocalId}
			});
			Analytics.ReportGoogleIAPEvent(itemId, boughtItem.name, boughtItem.LocalId,
			                               boughtItem.PurchaseType.ToString(), decimalPrice, 1, "USD");
		}
		else {
		}
	}
	
	/// <summary>
	/// Sends two store events. The first gives purchase context; the caller has already incremented
	/// iapsBought, so a first purchase reports 1. The second gives the session win/loss tally,
	/// where the balance is wins minus losses, for example 5 and 2 give 3.
	/// </summary>
	private static void ReportNormalPurchaseToAnalytics(string itemId)
	{
		string analyticsGroupName = "shop_purchase_basic";
		Dictionary<string, object> analyticsParameterValues = new Dictionary<string, object>();
		analyticsParameterValues.Add("purchase_id", itemId);
		analyticsParameterValues.Add("shop_purchase_amount", GameSessionInfo.iapsBought);
		analyticsParameterValues.Add("unlocked_tier", "T" + RaceManager.Instance.UnlockedTier);
		analyticsParameterValues.Add("have_endless", PlayerData.UnlimitedFuel);
		analyticsParameterValues.Add("burned_fuel", ProfileData.TotalUsedFuel);
		analyticsParameterValues.Add("current_car_id", CarManager.Instance.CurrentPlayerCarId);
		analyticsParameterValues.Add("last_boss", RaceManager.Instance.GetLastBossAnalyticsId());
		Analytics.ReportStoreEvent(analyticsGroupName, analyticsParameterValues);
		
		analyticsGroupName = "shop_purchase_ratio";
		analyticsParameterValues = new Dictionary<string, object>();
		analyticsParameterValues.Add("wins_session", GameSessionInfo.totalWinCount );
		analyticsParameterValues.Add("losses_session", GameSessionInfo.totalLoseCount );
		analyticsParameterValues.Add("winlose_session_balance", GameSessionInfo.totalWinCount - GameSessionInfo.totalLoseCount );
		analyticsParameterValues.Add("last_race_win", GameSessionInfo.IsLastRaceWon() );
		Analytics.ReportStoreEvent(analyticsGroupName, analyticsParameterValues);
	}

	/// <summary>
	/// Has the same two-event shape as the normal purchase report, but counts starter pack
	/// purchases and adds GameSessionInfo.manuallyEnteredIntoStarter as buy_from_bar.
	/// </summary>
	private static void ReportPackPurchaseToAnalytics(string packId)
	{
		string analyticsGroupName = "pack_purchase_basic";
		Dictionary<string, object> analyticsParameterValues = new Dictionary<string, object>();
		analyticsParameterValues.Add("pack_purchase_id", packId);
		analyticsParameterValues.Add("pack_purchase_amount", AdditionalAnalyticsData.TotalStarterPacksPurchases);
		analyticsParameterValues.Add("unlocked_tier", "T" + RaceManager.Instance.UnlockedTier);
		analyticsParameterValues.Add("have_endless", PlayerData.UnlimitedFuel);
		analyticsParameterValues.Add("burned_fuel", ProfileData.TotalUsedFuel);
		analyticsParameterValues.Add("last_boss", RaceManager.Instance.GetLastBossAnalyticsId());
		analyticsParameterValues.Add("buy_from_bar", GameSessionInfo.manuallyEnteredIntoStarter);
		Analytics.ReportStoreEvent(analyticsGroupName, analyticsParameterValues);
		
		analyticsGroupName = "pack_purchase_ratio";
		analyticsParameterValues = new Dictionary<string, object>();
		analyticsParameterValues.Add("wins_session", GameSessionInfo.totalWinCount );
		analyticsParameterValues.Add("losses_session", GameSessionInfo.totalLoseCount );
		analyticsParameterValues.Add("winlose_session_balance", GameSessionInfo.totalWinCount - GameSessionInfo.totalLoseCount );
		analyticsParameterValues.Add("last_race_win", GameSessionInfo.IsLastRaceWon() );
		Analytics.ReportStoreEvent(analyticsGroupName, analyticsParameterValues);
	}
	
	#endregion

	/// <summary>
	/// Popups appear only while the loaded scene is named "Menu"; in other scenes, grants still
	/// happen but show no UI.
	/// </summary>
	private static bool CanShowPopup ()
	{
		return Application.loadedLevelName == "Menu";
	}

	private static string GetTag()
	{
		return "[StoreManager] ";
	}
}
