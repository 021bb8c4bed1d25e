using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The car dealer: the game's cars of the chosen tier, and of the chosen manufacturer once one is
/// chosen. The chosen car shows with its name, rating and price; one the player does not own, of
/// an unlocked tier, can be bought. SetForSpecialPromo opens it once on the special offer.
/// </summary>
public class DealerPane : Pane
{
	public GameObject specialPromoGroup;
	public TextMesh specialPromoCarDisplay;

	public HorizontalScrollList tierList;
	public HorizontalScrollList manufacturerList;
	public HorizontalScrollList carList;

	public TextMesh nameDisplay;
	public TextMesh ratingDisplay;
	public TextMesh priceDisplay;
	public GameObject ownedMark;
	public GameObject lockedMark;
	public GameObject buyButton;

	bool showSpecialPromo;
	int currentTier;
	string currentManufacturer;
	string currentCarId;

	CarShowcase Showcase
	{
		get
		{
			return MenuControl.instance.mainShowcase;
		}
	}

	public void SetForSpecialPromo()
	{
		showSpecialPromo = true;
	}

	public override void Init()
	{
		base.Init();
		tierList.Init();
		foreach (int tier in GameData.instance.cars.Select(car => car.tier).Distinct().OrderBy(tier => tier))
		{
			ButtonListItem item = ButtonListItem.CreateFilter();
			item.SetTier(tier.ToString());
			item.Set(ButtonListItem.Type.FilterTier, item.itemId, item.nameDisplay.display.text, FilterPressed, tierList);
		}
		tierList.RefreshEnd();
	}

	protected override void WillShow()
	{
		base.WillShow();
		specialPromoGroup.SetActive(showSpecialPromo);
		if (showSpecialPromo)
		{
			string bossCarId = PromotionManager.GetBossCarId(PromotionManager.Instance.SpecialPromotionTier.Value);
			specialPromoCarDisplay.text = CarManager.Instance.GetCar(bossCarId).displayName;
		}
		showSpecialPromo = false;

		Showcase.SetForDealer();
		Showcase.SetActive("dealer", true);
		SetTier(RaceManager.Instance.ClampedUnlockedTier);
	}

	protected override void WillHide()
	{
		base.WillHide();
		Showcase.SetActive("dealer", false);
	}

	/// <summary>
	/// The manufacturers offered are those of the tier's cars; none is chosen.
	/// </summary>
	void SetTier(int tier)
	{
		currentTier = tier;
		currentManufacturer = null;
		manufacturerList.Init();
		manufacturerList.Clear();
		foreach (string manufacturer in GameData.instance.cars.Where(car => car.tier == tier).Select(car => car.manufacturer).Distinct())
		{
			ButtonListItem.CreateFilter().Set(ButtonListItem.Type.FilterManufacturer, manufacturer, manufacturer, FilterPressed, manufacturerList);
		}
		manufacturerList.RefreshEnd();
		RefreshCars();
	}

	/// <summary>
	/// Lists the cars that pass the filters and shows the first.
	/// </summary>
	void RefreshCars()
	{
		carList.Init();
		carList.Clear();
		foreach (CarData car in GameData.instance.cars)
		{
			if (car.tier != currentTier || (currentManufacturer != null && car.manufacturer != currentManufacturer))
				continue;
			ButtonListItem.Create().Set(ButtonListItem.Type.Car, car.id, car.displayName, CarPressed, carList);
		}
		carList.RefreshEnd();
		if (carList.elements.Count > 0)
			ShowCar(carList.elements[0].GetComponent<ButtonListItem>().itemId);
	}

	void ShowCar(string carId)
	{
		currentCarId = carId;
		CarData car = CarManager.Instance.GetCar(carId);
		Showcase.ShowCar(carId, car.colorIds[0]);
		Showcase.SetCurrentCarDecalToDefault();
		nameDisplay.text = car.displayName;
		ratingDisplay.text = car.GetUpgradedRating(new UpgradeVals()).ToString();
		priceDisplay.text = FormatHelper.FormatPrice(car.price);

		bool owned = CarManager.Instance.GetPlayerCar(carId) != null;
		bool locked = car.tier > RaceManager.Instance.UnlockedTier;
		ownedMark.SetActive(owned);
		lockedMark.SetActive(locked);
		buyButton.SetActive(!owned && !locked);
	}

	void FilterPressed(ButtonListItem.Type type, string itemId)
	{
		if (type == ButtonListItem.Type.FilterTier)
		{
			SetTier(int.Parse(itemId.Substring(1)));
		}
		else
		{
			currentManufacturer = itemId;
			RefreshCars();
		}
	}

	void CarPressed(ButtonListItem.Type type, string carId)
	{
		ShowCar(carId);
	}

	/// <summary>
	/// The bought car becomes the current car and the garage shows it.
	/// </summary>
	void BuyAction()
	{
		CarData car = CarManager.Instance.GetCar(currentCarId);
		if (!CarManager.Instance.BuyCar(car.id, false, car.colorIds[0], true))
		{
			PopupManager.CreateInsufficientFundsPopup(car.price);
			return;
		}
		MenuControl.instance.ShowPane(PaneType.Garage);
	}

	void SpecialPromoAction()
	{
		MenuControl.instance.bossCarPane.SetForBeatenTier(PromotionManager.Instance.SpecialPromotionTier.Value);
		MenuControl.instance.ShowPane(PaneType.BossCar);
	}
}
