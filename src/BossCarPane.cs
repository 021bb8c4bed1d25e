/*
 * Shows a one-off offer for a boss car on the special showcase and sells it as an in-app purchase.
 * SetForBeatenTier or Setup must run before the pane is shown, because WillShow reads the iapId
 * and bossItemIndex they store. WillShow subscribes to the store's purchase and initialisation
 * events, and WillHide unsubscribes them and clears the showcase. Leaving is blocked until canExit
 * is set, either by confirming the exit popup or by a successful purchase; a purchase also makes
 * the bought car current and opens the garage.
 */
using UnityEngine;

public class BossCarPane : Pane
{
	public SpriteRenderer tierPic;
	public StringLabel tierDisplay;
	public TextMesh overallDisplay;
	public TextMesh priceDisplay;

	private string carId;
	private string iapId;
	/// <summary>
	/// Set to true by ConfirmExit or PurchaseSucceeded; CanHide stays false until then.
	/// </summary>
	private bool canExit;

	private int bossItemIndex;

	CarShowcase Showcase
	{
		get
		{
			return MenuControl.instance.specialShowcase;
		}
	}

	public void SetForBeatenTier (int tier)
	{
		// A beaten tier n sets up the car for tier n + 1; values outside 1 to 5 leave the pane
		// unchanged.
		switch (tier)
		{
		case 1:
			Setup("66", 2);
			break;
		case 2:
			Setup("67", 3);
			break;
		case 3:
			Setup("68", 4);
			break;
		case 4:
			Setup("69", 5);
			break;
		case 5:
			Setup("70", 6);
			break;
		}
	}

	public void Setup(string carId, int tier)
	{
		var carData = CarManager.Instance.GetCar(carId);

		Showcase.SetForDealer();
		Showcase.SetActive("bossdealer", true);
		Showcase.ShowCar(carId, carData.colorIds[0], "1");
		Showcase.SetCurrentCarDecalToDefault();
		
		this.carId = carId;
		
		// Both values come from the tier, e.g. tier 4 gives bossItemIndex 2 and iapId "bosscar_3".
		bossItemIndex = tier - 2;
		iapId = "bosscar_" + (tier - 1);

		tierPic.sprite = MenuSprites.GetTierSprite(carData.tier);
		tierDisplay.RefreshWithParams(carData.tier.ToString());
		// The rating shown is the car's rating at maximum upgrades, not at its current ones.
		overallDisplay.text = carData.GetUpgradedRating(UpgradeVals.GetMax()).ToString();
	}

	protected override void WillShow()
	{
		base.WillShow();
		StoreManager.ItemPurchasedEvent += PurchaseSucceeded;
		
		priceDisplay.text = StoreManager.GetPriceStringFor(iapId);
		
		// With no store price yet, the reference cost from shop data is shown in USD, and
		// StoreInitialized replaces it once the store is ready.
		if (string.IsNullOrEmpty(priceDisplay.text))
		{
			StoreManager.Initd += StoreInitialized;
			priceDisplay.text = GameData.instance.shopData.bossCarReferenceCosts[bossItemIndex] + " USD";
		}
	}

	protected override void WillHide()
	{
		base.WillHide();
		Showcase.ClearModel();
		Showcase.SetActive("bossdealer", false);

		PromotionManager.Instance.MarkBossCarShown();
		
		// Both handlers are removed on every hide, so reshowing the pane never subscribes them
		// twice.
		StoreManager.Initd -= StoreInitialized;
		StoreManager.ItemPurchasedEvent -= PurchaseSucceeded;
	}

	public override bool CanHide()
	{
		// Hiding needs both the base rule and canExit, so the first back attempt ends up in
		// PrepareToHide's popup.
		return base.CanHide() && canExit;
	}
	
	public override void PrepareToHide()
	{
		var popup = PopupManager.GetCleanCharPopup();
		popup.Init(null);
		popup.SetPic("agent");
		popup.SetLabel("popup_boss_hello_label");
		popup.SetBody("popup_one_time");
		// Only the yes button calls ConfirmExit, which sets canExit and retries going back; the no
		// button has no action here.
		popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, ConfirmExit, true, "popup_yes"),
		                 new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no"));
	}
	
	void ConfirmExit()
	{
		canExit = true;
		MenuControl.instance.GoBack();
	}

	private void StoreInitialized()
	{
		priceDisplay.text = StoreManager.GetPriceStringFor(iapId);
	}

	private void PurchaseSucceeded(string itemId, int val)
	{
		canExit = true;
		// itemId and val are ignored, so any purchase event raised while the pane is shown is
		// treated as this car's purchase.
		CarManager.Instance.CurrentPlayerCarId = carId;
		MenuControl.instance.ShowPane(PaneType.Garage, false);
	}

	void PurchaseAction()
	{
		// Without a connection the purchase is not started and a no-network popup appears instead.
		if (Device.IsConnected())
		{
			StoreManager.PurchaseItem(iapId);
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}

	void CloseAction()
	{
		MenuControl.instance.GoBack();
	}
}
