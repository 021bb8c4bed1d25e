/*
 * Runs the shop screen, which has main, cash and premium windows; ShowWindow keeps exactly one of
 * them active and tracks it in currentWindow. Init fills the cash and premium pages from shop data
 * split by currency and hides all three windows. StartShow opens a window requested through
 * ForceWindow once, or else the main window. Back navigation is allowed only from the main window,
 * and PrepareToHide switches back to it, so leaving a sub-window returns to main first. Purchases
 * go through StoreManager when connected and show a no-network popup otherwise.
 */
using UnityEngine;

public class ShopPane : Pane {

	public GameObject mainWindow;
	public GameObject cashWindow;
	public GameObject premiumWindow;
	private GameObject currentWindow;
	private GameObject forcedWindow;
	private bool isInMain;

	public ShopPage cashPage;
	public ShopPage premiumPage;

	public GameObject freeGoldButton;
	public GameObject unlimitedFuelButton;
	public TextMesh unlimitedFuelPriceDisplay;

	public override void Init() {
		base.Init();
		var shopData = GameData.instance.shopData;
		cashPage.InitItems(shopData.GetItemsByType(CurrencyType.Cash));
		premiumPage.InitItems(shopData.GetItemsByType(CurrencyType.Premium));

		// Without Tapjoy, the free-gold button is hidden and the unlimited-fuel button moves to x
		// = 0.
		if (!TapjoyManager.IsTapjoyEnabled()) {
			freeGoldButton.SetActive(false);
			unlimitedFuelButton.transform.SetLocalPositionX(0);
		}

		mainWindow.SetActive(false);
		cashWindow.SetActive(false);
		premiumWindow.SetActive(false);
	}

	public void ForceWindow(CurrencyType currencyType) {
		if (currencyType == CurrencyType.Cash) {
			forcedWindow = cashWindow;
		} else {
			forcedWindow = premiumWindow;
		}
	}

	protected override void StartShow() {
		// The forced window is cleared after use, so the request applies to the next show only.
		ShowWindow(forcedWindow ? forcedWindow : mainWindow);
		forcedWindow = null;
	}

	public void ItemClicked(ShopItem item) {
		if (Device.IsConnected()) {
			StoreManager.PurchaseItem(item.itemId);
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

	private void ShowWindow(GameObject window) {
		if (currentWindow != null) {
			currentWindow.SetActive(false);
		}
		currentWindow = window;
		currentWindow.SetActive(true);
	}

	private bool IsInMain {
		get {
			return currentWindow == mainWindow;
		}
	}

	protected override void WillShow() {
		base.WillShow();
		InfoBar.instance.SetBackButtonActionName("escape_shop");
		PlayerData.UnlimitedFuelBoughtEvent += UnlimitedFuelPurchased;
		if (PlayerData.UnlimitedFuel) {
			unlimitedFuelButton.SetActive(false);
		} else {
			unlimitedFuelPriceDisplay.text = StoreManager.GetPriceStringFor ("unlimited_fuel");
			// An empty price string means the store is not ready yet. A reference price in USD is
			// shown until StoreInitialized replaces it; that handler unsubscribes itself, and
			// WillHide unsubscribes it too.
			if (string.IsNullOrEmpty(unlimitedFuelPriceDisplay.text)) {
				unlimitedFuelPriceDisplay.text = GameData.instance.shopData.unlFuelReferenceCost + " USD";
				StoreManager.Initd += StoreInitialized;
			}
		}
	}

	protected override void ShowFinished ()
	{
		base.ShowFinished ();
		AdditionalAnalyticsData.TotalShopVisits++;
		SocialMedia.instance.ReportEvent("shop_entry", new System.Collections.Generic.Dictionary<string, object>() {
			{ "total_shop_entries", AdditionalAnalyticsData.TotalShopVisits }
		});
	}

	protected override void WillHide() {
		base.WillHide();
		InfoBar.instance.SetBackButtonActionName("escape");
		PlayerData.UnlimitedFuelBoughtEvent -= UnlimitedFuelPurchased;
		StoreManager.Initd -= StoreInitialized;
	}

	public override bool CanHide() {
		return IsInMain;
	}

	public override void PrepareToHide() {
		ShowWindow(mainWindow);
	}

	private void UnlimitedFuelPurchased() {
		unlimitedFuelButton.SetActive(false);
	}

	public void ShowCashAction() {
		ShowWindow(cashWindow);
	}

	public void ShowPremiumAction() {
		ShowWindow(premiumWindow);
	}

	private void StoreInitialized() {
		unlimitedFuelPriceDisplay.text = StoreManager.GetPriceStringFor ("unlimited_fuel");
		StoreManager.Initd -= StoreInitialized;
	}

	private void FreeGoldAction() {
		if (Device.IsConnected()) {
			TapjoyManager.ShowOffers();
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

	private void UnlimitedFuelAction() {
		if (Device.IsConnected()) {
			StoreManager.PurchaseItem ("unlimited_fuel");
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

}
