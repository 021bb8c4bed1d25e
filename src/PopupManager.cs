using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the menu's popups, each a new one over the last, and the ready-made ones of the shop, the
/// mechanic and the network.
/// </summary>
public static class PopupManager
{
	const string PopupPrefabPath = "Prefabs/Popups/Popup";
	const string CharPopupPrefabPath = "Prefabs/Popups/CharacterPopup";

	static List<Popup> activePopups = new List<Popup>();

	public static Popup GetCleanPopup()
	{
		return Track(CreationHelper.Spawn<Popup>(PopupPrefabPath));
	}

	public static CharacterPopup GetCleanCharPopup()
	{
		return Track(CreationHelper.Spawn<CharacterPopup>(CharPopupPrefabPath));
	}

	static T Track<T>(T popup) where T : Popup
	{
		activePopups.Add(popup);
		return popup;
	}

	/// <summary>
	/// Called by a popup as it closes or is destroyed.
	/// </summary>
	public static void Forget(Popup popup)
	{
		activePopups.Remove(popup);
	}

	public static bool HasActivePopups()
	{
		activePopups.RemoveAll(popup => popup == null);
		return activePopups.Count > 0;
	}

	/// <summary>
	/// Closes every popup without running any of their actions.
	/// </summary>
	public static void ClearAll()
	{
		foreach (Popup popup in activePopups.ToArray())
		{
			if (popup != null)
				popup.Close();
		}
		activePopups.Clear();
	}

	public static void CreateNoNetPopup()
	{
		Popup popup = GetCleanPopup();
		popup.HideLabel();
		popup.SetBody("popup_no_net");
		popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok"));
	}

	/// <summary>
	/// Offers the shop's window of the missing currency.
	/// </summary>
	public static void CreateInsufficientFundsPopup(CurrencyType currencyType)
	{
		CharacterPopup popup = GetCleanCharPopup();
		popup.SetPic("agent");
		popup.HideLabel();
		popup.SetBody(currencyType == CurrencyType.Cash ? "popup_not_enough_cash" : "popup_not_enough_gold");
		popup.SetButtons(
			new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
			new PopupButtonParams(PopupButton.Variant.Orange, () => ShowShop(currencyType), true, "popup_shop"));
	}

	/// <summary>
	/// For a price the player cannot pay: the cash when that is short, else the premium currency.
	/// </summary>
	public static void CreateInsufficientFundsPopup(Price price)
	{
		CreateInsufficientFundsPopup(PlayerData.CanSpendCash(price.Cash) ? CurrencyType.Premium : CurrencyType.Cash);
	}

	/// <summary>
	/// The body is the string id given; declining runs noAction (null runs nothing), the other
	/// button opens the shop's premium window.
	/// </summary>
	public static void CreateInsufficientGoldPopup(string bodyId, System.Action noAction)
	{
		CharacterPopup popup = GetCleanCharPopup();
		popup.Init(noAction);
		popup.SetPic("mechanic");
		popup.HideLabel();
		popup.SetBody(bodyId);
		popup.SetButtons(
			new PopupButtonParams(PopupButton.Variant.Grey, noAction, true, "popup_no_thanks"),
			new PopupButtonParams(PopupButton.Variant.Orange, () => ShowShop(CurrencyType.Premium), true, "popup_shop"));
	}

	/// <summary>
	/// Asks to confirm hiring the mechanic for raceCount races at that premium cost; yes runs buyAction.
	/// </summary>
	public static void CreateBuyMechanicPopup(int cost, int raceCount, System.Action buyAction)
	{
		CharacterPopup popup = GetCleanCharPopup();
		popup.SetPic("mechanic");
		popup.HideLabel();
		popup.SetBodyExplicit(StringManager.Get("popup_mech_confirm", cost.ToString(), raceCount.ToString()));
		popup.SetButtons(
			new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no"),
			new PopupButtonParams(PopupButton.Variant.Orange, buyAction, true, "popup_yes"));
	}

	/// <summary>
	/// Thanks for a purchase and names the cash and premium currency it brought.
	/// </summary>
	public static void CreateIAPSuccessPopup(Reward reward)
	{
		CharacterPopup popup = GetCleanCharPopup();
		popup.SetPic("agent");
		popup.SetLabel("popup_iap_success_label");
		popup.SetBodyExplicit(StringManager.Get("popup_iap_success", reward.Cash.ToString(), reward.PremiumCurrency.ToString()));
		popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok"));
	}

	public static void CreateIAPTankSuccessPopup()
	{
		CharacterPopup popup = GetCleanCharPopup();
		popup.SetPic("agent");
		popup.SetLabel("popup_iap_success_label");
		popup.SetBody("popup_iap_tank_success");
		popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok"));
	}

	static void ShowShop(CurrencyType currencyType)
	{
		foreach (Pane pane in MenuControl.instance.panes)
		{
			ShopPane shop = pane as ShopPane;
			if (shop != null)
				shop.ForceWindow(currencyType);
		}
		MenuControl.instance.ShowPane(PaneType.Shop);
	}
}
