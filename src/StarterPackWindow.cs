/*
 * Fills and runs the starter pack offer. SetupFor lays out the pack's contents (currency 1,
 * unlimited fuel, car, currency 2) with plus signs between them on a HorizontalItemSpacer. It
 * shows store prices, or prices derived from the pack's reference cost until StoreManager raises
 * Initd. Show subscribes to purchase events; buying this pack clears the promotion and, for car
 * packs, selects the car and opens the garage. Hide may ask for confirmation instead when an
 * active pack has run out of time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class StarterPackWindow : Window, IEscapeBackable {
    public TextMesh timeDisplay;

    public CurrencyGroup currencyGroup1;

    public CurrencyGroup currencyGroup2;

    public GameObject unlimitedFuelPack;

	public GameObject carPack;
	public SpriteRenderer carTierDisplay;
	public SpriteRenderer carPic;
	public TextMesh carNameDisplay;
	public TextMesh carOverallDisplay;

	public TextMesh totalWorthDisplay;
	public TextMesh priceDisplay;
	public TextMesh discountDisplay;

	public GameObject[] pluses;

	public HorizontalItemSpacer spacer;

    private StarterPackData currentPack;

	public StarterPackCountdownDisplay countdown;

    public GameObject mainButton;

    #region CallTime

    public void ShowForCurrent() {
        SetupForCurrent();
        Show();
    }

    public void SetupForCurrent() {
        SetupFor(PromotionManager.Instance.currentStarterPackId);
    }

    public void SetupFor(string packId) {
        ShopData shopData = GameData.instance.shopData;

        // An unknown id changes nothing, leaving the previous setup in place.
        StarterPackData pack = Array.Find(shopData.starterPacks, sp => sp.id == packId);
        if (pack != null) {
            SetupFor(pack);
        }
    }

    public void SetupFor(StarterPackData packData) {
        // Visible pieces in left-to-right order; only entries added here are spaced.
        var items = new List<Transform>();
        currentPack = packData;

        if (packData.HasCurrency1()) {
            currencyGroup1.Set(packData.currency1);
            currencyGroup1.group.SetActive(true);
            items.Add(currencyGroup1.group.transform);
        } else {
            currencyGroup1.group.SetActive(false);
        }

        if (packData.HasUnlimitedFuel()) {
            items.Add(unlimitedFuelPack.transform);
            unlimitedFuelPack.SetActive(true);
        } else {
            unlimitedFuelPack.SetActive(false);
        }

        if(packData.HasCar()) {
			CarData car = CarManager.Instance.GetCar(packData.carId);
			
			// A missing car still shows the car panel, keeping its earlier texts.
			if (car != null) {
				carTierDisplay.sprite = MenuSprites.Instance.GetTierIcon(car.tier);
				carNameDisplay.text = car.displayName;
				carOverallDisplay.text = car.ratingBase.ToString();
				Sprite carSprite = null;
				// Only these five car ids have a starter pack picture; any other leaves carPic
				// empty.
				switch (car.id) {
					case "71":
						carSprite = MenuSprites.GetSprite("Sprites/StarterPackCars/car_special_24_buy");
						break;

					case "72":
						carSprite = MenuSprites.GetSprite("Sprites/StarterPackCars/car_special_28_buy");
						break;

					case "73":
						carSprite = MenuSprites.GetSprite("Sprites/StarterPackCars/car_special_38_buy");
						break;

					case "74":
						carSprite = MenuSprites.GetSprite("Sprites/StarterPackCars/car_special_43_buy");
						break;

					case "75":
						carSprite = MenuSprites.GetSprite("Sprites/StarterPackCars/car_special_45_buy");
						break;
					
				}
				carPic.sprite = carSprite;

			}

            carPack.SetActive(true);
            items.Add(carPack.transform);
        } else {
			carPack.SetActive(false);
		}

        if (packData.HasCurrency2()) {
            currencyGroup2.Set(packData.currency2);
            currencyGroup2.group.SetActive(true);
            items.Add(currencyGroup2.group.transform);
        } else {
            currencyGroup2.group.SetActive(false);
        }

		// Add pluses.
		int actualItems = 0;
        // Pluses go between items: with A, B, C, plus 0 is inserted at 1 and plus 1 at 3, giving A
        // + B + C. Unused pluses are hidden.
        int maxItemsForPluses = Mathf.Max(items.Count - 1, 0);
		for (int i = 0; i < pluses.Length; i ++) {
			if (actualItems < maxItemsForPluses) {
				pluses[i].SetActive(true);

                items.Insert(1 + i * 2, pluses[i].transform);
                actualItems += 1;
			} else {
				pluses[i].SetActive(false);	
			}
		}

		spacer.items = items.ToArray();

		// Three entries means two pack items and one plus, which get a narrower spread than other
		// counts.
		if (items.Count == 3) {
			spacer.maxX = 200f;
			spacer.minX = -200f;
		} else {
			spacer.maxX = 370f;
			spacer.minX = -370f;
		}
		spacer.Refresh();

		// Set prices!
		// if in ios store dont set untill refresh items to avoid double 0.9$
		string price = StoreManager.GetPriceStringFor(currentPack.id);
		// Removing before adding keeps one RefreshPrices handler across repeated setups.
		if (!string.IsNullOrEmpty(price)) {
			RefreshPrices();
		} else {
			StoreManager.Initd -= RefreshPrices;
			StoreManager.Initd += RefreshPrices;
			// Set using reference cost and discount percent.
			totalWorthDisplay.text = (currentPack.referenceCost / (1f - currentPack.discountPercent / 100f)).ToString("f2") + "USD";
			priceDisplay.text = currentPack.referenceCost + " USD";
			discountDisplay.text = "-" + currentPack.discountPercent + "%";
		}

		countdown.RefreshTime();
    }

    /// <summary>
    /// Same calculation with the store's price and currency code; it removes itself from Initd, so
    /// it runs once per subscription.
    /// </summary>
    void RefreshPrices() {
		decimal rawPrice = StoreManager.GetPriceFor(currentPack.id);
		totalWorthDisplay.text = ((float) rawPrice / (1f - currentPack.discountPercent / 100f)).ToString("f2") + StoreManager.GetCurrencyCodeFor(currentPack.id);
		priceDisplay.text = StoreManager.GetPriceStringFor(currentPack.id);
		discountDisplay.text = "-" + currentPack.discountPercent + "%";
        StoreManager.Initd -= RefreshPrices;
    }

	/// <summary>
	/// Hide runs for every purchase event, whichever id was bought.
	/// </summary>
	void ItemPurchased(string id, int arg) {
		if (id == currentPack.id) {
			PromotionManager.Instance.ClearStarterPack();

			if (currentPack.HasCar()) {
				CarManager.Instance.CurrentPlayerCarId = currentPack.carId;

                MenuControl.instance.ShowPane(PaneType.Garage, true);
			}
		}
        Hide();
	}

    #endregion


    /// <summary>
    /// Paired with Hide, which removes the purchase handler only when the window really closes.
    /// </summary>
    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        StoreManager.ItemPurchasedEvent += ItemPurchased;

		if (GameSessionInfo.IsFirst()) {
            Dictionary<string, object> evntParams = new Dictionary<string, object>();
            evntParams.Add("tierpack_popup", 1);
            Analytics.AddPendingEvent("1st_session_end", evntParams);
		}
    }

    public override void Hide() {
		GameSessionInfo.manuallyEnteredIntoStarter = false;
		// Closes normally when no pack is active or time remains; an active pack with zero or
		// fewer seconds left gets a confirmation popup instead.
		if (!PromotionManager.Instance.HasStarterPackActive() || PromotionManager.Instance.SecondsUntilCurrentPackEnd > 0) {
            base.Hide();
            EscapeButtonHandler.Deregister(this);
            StoreManager.ItemPurchasedEvent -= ItemPurchased;
		
            // The entry button shows only while a pack is still active.
            mainButton.SetActive(PromotionManager.Instance.HasStarterPackActive());
		} else {
			CharacterPopup cp = PopupManager.GetCleanCharPopup();
			// Both this init callback and Yes clear the pack before calling Hide again; No has no
			// action, so the window stays open.
			cp.Init(()=> {
				PromotionManager.Instance.ClearStarterPack();
				Hide();
			});
			cp.SetBody("starter_pack_exit_prompt");
			cp.SetPic("agent");

			cp.SetButtons(
				new PopupButtonParams(
					PopupButton.Variant.Orange,
					()=> {
						PromotionManager.Instance.ClearStarterPack();
						Hide();
					},
					true,
					"popup_yes"
				),
				new PopupButtonParams(
					PopupButton.Variant.Orange,
					null,
					true,
					"popup_no"
				)
			);
		}
    }

    public void EscapeButtonAction() {
        Hide();
    }

    public void BuyAction() {
        // Without a connection no purchase starts; a no-network popup shows instead.
        if (Device.IsConnected()) {
            StoreManager.PurchaseItem(currentPack.id);
        } else {
            PopupManager.CreateNoNetPopup();
        }
    }

    public void HideAction() {
        Hide();
    }

    private string GetTag() {
        return "[StarterPackWindow] ";
    }

    #region NestedClasses
    [Serializable]
    public class CurrencyGroup {
        public GameObject group;
        public SpriteRenderer icon;
        public SpriteRenderer pic;
        public TextMesh display;

        /// <summary>
        /// A null pack leaves the group unchanged. Cash uses the big cash icon and any other type
        /// the premium one; the amount uses the n0 pattern, so no decimals.
        /// </summary>
        public void Set(StarterPackData.CurrencyPack currencyPack) {
            if (currencyPack != null) {
                icon.sprite = currencyPack.type == CurrencyType.Cash ?
                    MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.CashBig) :
                    MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.PremiumOrangeBig);

                display.text = currencyPack.amount.ToString("n0", FormatHelper.numberFormatter);

                pic.sprite = MenuSprites.GetIAPSprite(currencyPack.picId);
            }
        }
    }
    #endregion
}
