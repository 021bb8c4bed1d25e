/*
 * Chooses which results-screen buttons and offer banner appear after a race. SetFor hides
 * everything, then shows share or restart depending on the outcome. It then picks one offer from
 * fuel level, video ad readiness, the time ratio and the session game count. For that offer it
 * sets an icon, the description text and the method name the middle button calls. ShowIAP also
 * records the chosen purchase variant in currentIAPId.
 */
using UnityEngine;

public class ResultsButtonGroup : MonoBehaviour
{

	public GameObject shareButton;
	public GameObject restartButton;
	[Space(10f)]
	public GameObject freeFuelIcon;
	public GameObject refillIcon;
	public GameObject extendIcon;
	public GameObject upgradeIcon;
	public GameObject boostIcon;
	public GameObject dealerIcon;
	public GameObject iapIcon;
	[Space(10f)]
	public GameObject iapGroup;
	public Color iapBarColor;
	public SpriteRenderer iapIconPic;
	public Sprite iapCashSprite;
	public Sprite iapPremiumSprite;
	public Sprite iapComboSprite;
	public SpriteRenderer iapBonusPic;
	public Sprite iap10bonusSprite;
	public Sprite iap15bonusSprite;
	public Sprite iap20bonusSprite;
	[Space(10f)]
	public GameObject middleGroup;
	public MenuButton middleButton;
	public SpriteRenderer bg;
	public TMPStringLabel description;

	/// <summary>
	/// Written only by ShowIAP; it keeps its old value when a different offer is chosen.
	/// </summary>
	public string currentIAPId;

	
	public void SetForUnlockedTier()
	{
		SetAllActive(false);
		// SetAllActive does not cover the middle group, and SetFor never shows it again.
		middleGroup.SetActive(false);
	}

	public void SetFor(bool playerWon, RaceVariant variant, int playerMillis, int opponentMillis)
	{
		this.SetAllActive(false);

		bool videoReady = AdManager.IsVideoAdReady();
		int numGames = GameSessionInfo.totalGameCount;
		bool isCarMaxedOut = CarManager.Instance.CurrentPlayerCar.IsUpgradedToMax();

		// Won Zone races and lost Daily races get neither the share nor the restart button.
		if (playerWon && variant != RaceVariant.Zone) {
			this.shareButton.SetActive(true);
		}
		else if (!playerWon && variant != RaceVariant.Daily) {
			this.restartButton.SetActive(true);
		}

		// This counter rises on every call, whichever offer is picked.
		GameSessionInfo.resultsOfferShownTimes++;


		// Low fuel (2 or less, without unlimited fuel) takes priority over the outcome-based
		// offers below.
		if (PlayerData.Fuel <= 2 && !PlayerData.UnlimitedFuel) {
			// not enough fuel
			
			if (videoReady) {
				// show free fuel button
				freeFuelIcon.SetActive(true);
				description.RefreshWithId("results_banner_freefuel");
				middleButton.methodToCall = "FreeFuelAction";
			}
			else if (numGames % 2 == 1) {
				// show the dealer button
				refillIcon.SetActive(true);
				description.Refresh("results_banner_refill", "[gold]", GameData.instance.mechanic.fullRefillCost.ToString());
				middleButton.methodToCall = "RefillAction";
			}
			else if (!PlayerData.FuelTankExtension) {
				// extend
				extendIcon.SetActive(true);
				description.RefreshWithId("results_banner_extend");
				middleButton.methodToCall = "ExtendAction";
			}
			else {
				// show IAP
				this.ShowIAP();
			}
		}
		else if (!playerWon) {
			// The times are divided as floats, so a zero opponent time gives infinity, not an error.
			if (((float)playerMillis / opponentMillis > 0.95f || isCarMaxedOut) && variant != RaceVariant.Daily) {
				// lost by small margin or car maxed out
				boostIcon.SetActive(true);
				// For example, 10,200 ms against 10,000 gives 1.02, above 0.95, so a boost is
				// offered; 9,000 against 10,000 gives 0.90 and leads to upgrades unless the car is
				// maxed. Daily losses always end at IAP.
				description.RefreshWithId("results_banner_boost");
				middleButton.methodToCall = "MechanicAction";
			}
			else if (!isCarMaxedOut && variant != RaceVariant.Daily) {
				// upgrades
				upgradeIcon.SetActive(true);
				description.RefreshWithId("results_banner_upgrades");
				middleButton.methodToCall = "UpgradeAction";
			}
			else {
				// show IAP
				this.ShowIAP();
			}
		}
		else if (playerWon) {
			// won

			switch(GameSessionInfo.totalGameCount % 4) {
			// Wins rotate offers by total game count mod 4: 1 gives IAP, 2 extension, 3 upgrade
			// and 0 special deal. Each falls back to IAP when unavailable; for example, game 6
			// gives case 2.
			case 1:
				// regular IAP offer
				this.ShowIAP();
				break;
			case 2:
				// fuel tank extend
				if (!PlayerData.FuelTankExtension && !PlayerData.UnlimitedFuel) {
					extendIcon.SetActive(true);
					description.RefreshWithId("results_banner_extend");
					middleButton.methodToCall = "ExtendAction";
				}
				else {
					// regular IAP offer
					this.ShowIAP();
				}
				break;
			case 3:
				// upgrade car
				if (!isCarMaxedOut) {
					upgradeIcon.SetActive(true);
					description.RefreshWithId("results_banner_upgrades");
					middleButton.methodToCall = "UpgradeAction";

				}
				else {
					// regular IAP offer
					this.ShowIAP();
				}
				break;
			default:
				// special deal
				if (PromotionManager.Instance.HasAnySpecialPromotion()) {
					dealerIcon.SetActive(true);
					description.RefreshWithId("results_banner_dealer");
					middleButton.methodToCall = "SpecialPromoAction";
				}
				else {
					// regular IAP offer
					this.ShowIAP();
				}
				break;
			}
		}
	}

	
	private void ShowIAP()
	{
		// The IAP bar colour is applied here, and nothing in this class restores bg for other
		// offers.
		this.bg.color = this.iapBarColor;
		this.iapGroup.SetActive(true);

		ShopData shopData = GameData.instance.shopData;
		ShopData.SpecialItem specialItem = shopData.GetSpecialItemForTier(RaceManager.Instance.ClampedUnlockedTier);
		// Any extra description other than "10" or "15" shows the 20 bonus sprite.
		switch (specialItem.descriptionExtra) {
		case "10":
			iapBonusPic.sprite = iap10bonusSprite;
			break;
		case "15":
			iapBonusPic.sprite = iap15bonusSprite;
			break;
		default:
			iapBonusPic.sprite = iap20bonusSprite;
			break;
		}

		// Both the amount and the id depend on the player's current cash and premium balances.
		Reward reward = specialItem.GetCurrentVariantAmount(PlayerData.Cash, PlayerData.PremiumCurrency);
		this.currentIAPId = specialItem.GetCurrentVariantId(PlayerData.Cash, PlayerData.PremiumCurrency);

		// "n0" adds group separators with no decimals, so 25000 prints with a thousands separator
		// under the formatter's culture.
		if (reward.Cash > 0 && reward.PremiumCurrency > 0) {
			iapIconPic.sprite = iapComboSprite;
			description.Refresh("results_banner_iap_combo", "[cabl]", reward.Cash.ToString("n0", FormatHelper.numberFormatter), "[gobl]", reward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}
		else if (reward.Cash > 0) {
			iapIconPic.sprite = iapCashSprite;
			description.Refresh("results_banner_iap", "[cabl]", reward.Cash.ToString("n0", FormatHelper.numberFormatter));
		}
		else if (reward.PremiumCurrency > 0) {
			iapIconPic.sprite = iapPremiumSprite;
			description.Refresh("results_banner_iap", "[gobl]", reward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}
		else {
			// should never happen
		}
		// The button is pointed at the IAP action even when the reward has no positive amount.
		middleButton.methodToCall = "IAPAction";

	}
	
	public void SetAllActive(bool active)
	{
		// middleGroup, bg and description are left as they are.
		this.shareButton.SetActive(active);
		this.restartButton.SetActive(active);
		this.freeFuelIcon.SetActive(active);
		this.refillIcon.SetActive(active);
		this.extendIcon.SetActive(active);
		this.upgradeIcon.SetActive(active);
		this.boostIcon.SetActive(active);
		this.dealerIcon.SetActive(active);
		this.iapGroup.SetActive(active);
	}

}
