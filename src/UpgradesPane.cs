/*
 * Builds one list slot per upgrade type, then labels each slot from the current car's upgrade
 * levels whenever the pane is shown. A tap charges the price of the slot's next level, raises that
 * level, saves the cars and relabels the slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current car's upgrade slots, each with its level and the price of the next one; tapping a
/// slot buys its next level.
/// </summary>
public class UpgradesPane : Pane
{
	public HorizontalScrollList slotList;

	List<ButtonListItem> slots = new List<ButtonListItem>();

	public override void Init()
	{
		base.Init();
		slotList.Init();
		foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType)))
		{
			ButtonListItem slot = ButtonListItem.Create();
			// The enum name serves as both label and item id; Refresh and SlotPressed parse that
			// id back into the UpgradeType.
			slot.Set(ButtonListItem.Type.Upgrade, type.ToString(), type.ToString(), SlotPressed, slotList);
			slots.Add(slot);
		}
		slotList.RefreshEnd();
	}

	protected override void WillShow()
	{
		base.WillShow();
		Refresh();
	}

	/// <summary>
	/// A slot at its top level shows no price.
	/// </summary>
	public override void Refresh()
	{
		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		foreach (ButtonListItem slot in slots)
		{
			UpgradeType type = (UpgradeType)Enum.Parse(typeof(UpgradeType), slot.itemId);
			int level = car.upgrades[type];
			// For example, a slot at level 3 reads "Engine 3/max: price", where the price is that
			// of level 4.
			slot.nameDisplay.display.text = slot.itemId + " " + level + "/" + CarData.MaxUpgradeLevel
				+ (level < CarData.MaxUpgradeLevel ? ": " + FormatHelper.FormatPrice(car.Data.GetUpgradePrice(type, level + 1)) : string.Empty);
		}
	}

	void SlotPressed(ButtonListItem.Type type, string itemId)
	{
		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		UpgradeType upgradeType = (UpgradeType)Enum.Parse(typeof(UpgradeType), itemId);
		int level = car.upgrades[upgradeType];
		// A slot already at the top level ignores the tap.
		if (level >= CarData.MaxUpgradeLevel)
			return;

		Price price = car.Data.GetUpgradePrice(upgradeType, level + 1);
		if (!PlayerData.TrySpending(price))
		{
			// When the spend fails, the level stays unchanged and only the popup appears.
			PopupManager.CreateInsufficientFundsPopup(price);
			return;
		}
		ProfileData.AddUpgradeCashSpent(price.Cash);
		ProfileData.AddUpgradePremiumSpent(price.PremiumCurrency);
		// The level is raised only after payment, then saved and relabelled, so the slot shows the
		// next price.
		car.upgrades[upgradeType] = level + 1;
		CarManager.Instance.Save();
		Refresh();
	}
}
