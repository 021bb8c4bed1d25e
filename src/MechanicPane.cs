/*
 * Runs a two-mode shop pane: in Race mode it sells mechanic help (a number of races) for premium
 * currency, and in Fuel mode it offers a premium refill, store purchases for a bigger or unlimited
 * tank, and a free-fuel subview driven by a rewarded video and social actions. WillShow hooks the
 * PlayerData purchase events and fills in the price labels, and WillHide unhooks them. Refresh
 * redraws whichever mode is set. In Fuel mode it also schedules itself to run again when the next
 * free refill is due. A mechanic purchase takes two steps: TryBuyingMechanic records the choice in
 * fields and opens a confirm popup, and that popup calls BuyMechanic.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class MechanicPane : Pane
{
	/// <summary>
	/// Picks which half of Refresh is drawn: Race shows the mechanic help groups, and Fuel shows
	/// the fuel or free-fuel groups.
	/// </summary>
	public enum Mode
	{
		Race,
		Fuel
	}
	
	public GameObject mainGroup;
	public GameObject mechActiveGroup;
	public GameObject mechInactiveGroup;
	public TextMesh racesLeftDisplay;
	public MechanicButton[] buttons;
	
	MechanicData mechanicData;
	
	public GameObject fuelGroup;
	public GameObject freeFuelGroup;
	public GameObject upgradeTankButton;
	public GameObject freeFuelButton;
	public FuelCountdownDisplay fuelCountdownDisplay;
	
	Mode currentMode;
	/// <summary>
	/// Written by TryBuyingMechanic and read by BuyMechanic when the confirm popup calls back, so
	/// these two fields carry the pending choice and price between those calls.
	/// </summary>
	int selectedMechanicOption;
	int currentOptionCost;
	
	public TextMesh refillCostDisplay;
	public DisableableMenuButton fullRefillButton;
	public DisableableMenuButton unlimitedTankButton;
	public TextMesh tankUpgradePriceDisplay;
	public TextMesh unlimitedFuelPriceDisplay;
	public SpriteRenderer twitterFuelIcon;
	public SpriteRenderer followFuelIcon;
	/// <summary>
	/// Set by FreeFuelAction and cleared by PrepareToHide. In Fuel mode it swaps the normal fuel
	/// group for the free-fuel group.
	/// </summary>
	bool isFreeFuelChosen;
	
	
	
	/// <summary>
	/// Only stores the mode and redraws nothing. WillShow calls Refresh, so set the mode before the
	/// pane is shown, or call Refresh afterwards.
	/// </summary>
	public void SetMode(Mode mode)
	{
		currentMode = mode;
	}
	
	public override void Init()
	{
		base.Init();
		this.mechanicData = GameData.instance.mechanic;
	}
	
	protected override void WillShow()
	{
		base.WillShow();
				
		// Hook events
		PlayerData.FuelTankExtendedEvent += UpgradeTankSuccess;
		PlayerData.UnlimitedFuelBoughtEvent += UnlimitedFuelBought;
		
		// Presentation setup
		unlimitedFuelPriceDisplay.text = StoreManager.GetPriceStringFor("unlimited_fuel");
		
		// An empty local price string means the store has not yet given a price. Until
		// StoreManager.Initd fires StoreInitialized, the labels show the reference USD costs from
		// ShopData.
		if(String.IsNullOrEmpty(unlimitedFuelPriceDisplay.text)) 
		{
			// Not initialized local store yet
			StoreManager.Initd += StoreInitialized;
			
			ShopData shopData = GameData.instance.shopData;
			tankUpgradePriceDisplay.text = shopData.extFuelReferenceCost + " USD";
			unlimitedFuelPriceDisplay.text = shopData.unlFuelReferenceCost + " USD";
		}
		else
		{
			// We have local prices
			tankUpgradePriceDisplay.text = StoreManager.GetPriceStringFor("ext_fuel");
			unlimitedFuelPriceDisplay.text = StoreManager.GetPriceStringFor("unlimited_fuel");
		}
		
				
		
		
		Refresh();
	}
	
	protected override void WillHide()
	{
		base.WillHide();
		
		// Unhook events
		StoreManager.Initd -= StoreInitialized;
		PlayerData.FuelTankExtendedEvent -= UpgradeTankSuccess;
		PlayerData.UnlimitedFuelBoughtEvent -= UnlimitedFuelBought;
		
		MenuTutorialItems.instance.mechanicLeave.SetActive(false);
	}
	
	public override void Refresh()
	{
		if (currentMode == Mode.Race)
		{
			this.fuelGroup.SetActive(false);
			
			// Any positive number of remaining mechanic races shows the active group with the
			// count. Zero or less shows the purchase buttons instead.
			bool mechanicPresent = PlayerData.MechanicRaces > 0;
			mainGroup.SetActive(true);
			mechActiveGroup.SetActive(mechanicPresent);
			mechInactiveGroup.SetActive(!mechanicPresent);
			
			if (mechanicPresent)
			{
				// Populate displays
				racesLeftDisplay.text = PlayerData.MechanicRaces.ToString();
			}
			else
			{
				// Refresh buttons
				MechanicHelpData[] mhd = GameData.instance.mechanic.helpDatas;
				// Button i takes help entry i, so helpDatas needs at least as many entries as
				// there are buttons.
				for (int i = 0; i < buttons.Length; i++) {
					this.buttons[i].SetData(mhd[i]);	
				}
	

				// During the Explained or Started tutorial steps, the first option is shown as
				// free and its tutorial marker is shown. TryBuyingMechanic uses the same test to
				// make its cost 0.
				if (TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Explained || TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Started) {
					this.buttons[0].SetFree(mhd[0]);	
					MenuTutorialItems.instance.mechanicBuy.SetActive(true);
				}
  
			}
		}
		else
		{
			// fuel
			
			if (isFreeFuelChosen)
			{
				// A nonzero stored flag dims the follow icon to 0.15 alpha. Zero leaves it fully
				// white.
				int followed = PlayerPrefs.GetInt("TWFollowed", 0);
				if (followed == 0)
				{
					this.followFuelIcon.color = Color.white;
				}
				else
				{
					Color c = this.followFuelIcon.color;
					c.a = 0.15f;
					this.followFuelIcon.color = c;
				}
				
				SocialMedia.followFuelIcon = this.followFuelIcon;
				SocialMedia.twitterFuelIcon = this.twitterFuelIcon;
		
				fuelGroup.SetActive(false);
				freeFuelGroup.SetActive(true);
				
				string timeTicks = PlayerPrefs.GetString("PrevTweetTimeTicks", string.Empty);
				// This near-zero span is never used unchanged: when no timestamp is stored, the ||
				// test below succeeds before ts is read.
				TimeSpan ts = DateTime.Now - DateTime.Now;
				
				if(!string.IsNullOrEmpty(timeTicks))
				{
					// The stored value is read as DateTime ticks. For example, a tweet 13 hours
					// ago gives TotalHours 13, which is over 12, so the icon is white; after 5
					// hours it is dimmed.
					DateTime prevTweet = new DateTime(Convert.ToInt64(timeTicks));
					DateTime now = DateTime.Now;
					ts = now - prevTweet;
				}
				
				// determine if can tweet local only
				if(string.IsNullOrEmpty(timeTicks) || ts.TotalHours > 12)
				{
					this.twitterFuelIcon.color = Color.white;
				}
				else
				{
					Color c = this.twitterFuelIcon.color;
					c.a = 0.15f;
					this.twitterFuelIcon.color = c;
				}
			}
			else
			{
				fuelGroup.SetActive(true);
				freeFuelGroup.SetActive(false);
			}
			
			mainGroup.SetActive(false);
			
			refillCostDisplay.text = GameData.instance.mechanic.fullRefillCost.ToString();
			fullRefillButton.SetEnabled(!PlayerData.IsFuelFull());
			
			unlimitedTankButton.SetEnabled(!PlayerData.UnlimitedFuel);
			
			// The tank upgrade is offered only until the extension is owned.
			upgradeTankButton.SetActive(!PlayerData.FuelTankExtension);
			
			
			// Refresh reschedules itself while fuel is missing; a full tank ends that loop here.
			if (PlayerData.IsFuelFull())
			{
				fuelCountdownDisplay.SetActive(false);
				
				// Cancel loop
				MonoBehExtensions.CancelInvoke(this, Refresh);
			}
			else
			{
				// The countdown is shown only when NextRefillSeconds is zero or more.
				fuelCountdownDisplay.SetActive(FreeFuelTimer.Instance.NextRefillSeconds >= 0);
				fuelCountdownDisplay.Set(FreeFuelTimer.Instance.NextRefillSeconds, FreeFuelTimer.Instance.GetRefillTime());
				
				// set refill loop
				MonoBehExtensions.Reinvoke(this, Refresh, FreeFuelTimer.Instance.NextRefillSeconds+1f);
			}

			MenuTutorialItems.instance.mechanicBuy.SetActive(false);
		}
	}
	
	private void TryBuyingMechanic(int index)
	{
		// The cost starts as the entry's premiumCost cast to int, and is forced to 0 for the free
		// tutorial case of option 0.
		selectedMechanicOption = index;
		MechanicHelpData mhd = mechanicData.helpDatas[index];
		currentOptionCost = (int)mhd.premiumCost;
		if (index == 0 && (TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Explained || TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Started)) {
			currentOptionCost = 0;
		}
		
		if (PlayerData.CanSpendPremium(currentOptionCost))
		{
			// BuyMechanic is passed as the popup's confirm callback. The analytics counters below
			// go up when the popup opens, before any currency is spent.
			PopupManager.CreateBuyMechanicPopup(currentOptionCost, mhd.raceCount, this.BuyMechanic);
			switch (index)
			{
				case 0:
				{
					// A free tutorial purchase is not added to the total, but the event is still
					// reported with the current total.
					if (currentOptionCost != 0)
					{
						AdditionalAnalyticsData.TotalMechanicBoosts1Bought++;
					}
					Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
						                      { { "mechanic_id_1", AdditionalAnalyticsData.TotalMechanicBoosts1Bought } });
					break;
				}
				case 1:
				{
					AdditionalAnalyticsData.TotalMechanicBoosts2Bought++;
					Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
						                      { { "mechanic_id_2", AdditionalAnalyticsData.TotalMechanicBoosts2Bought } });
					break;
				}
				case 2:
				{
					AdditionalAnalyticsData.TotalMechanicBoosts3Bought++;
					Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
						                      { { "mechanic_id_3", AdditionalAnalyticsData.TotalMechanicBoosts3Bought } });
					break;
				}
			}
		}
		else
		{
			PopupManager.CreateInsufficientGoldPopup("popup_mech_not_enough", null);
		}
	}
	
	void BuyMechanic ()
	{	
		MechanicHelpData mhd = mechanicData.helpDatas[selectedMechanicOption];

		// Spends the cost chosen in TryBuyingMechanic. If the spend fails, the insufficient-gold
		// popup is shown and nothing changes.
		if (PlayerData.TrySpendingPremium(currentOptionCost))
		{
			// Relies on the enum order: any tutorial step strictly between None and Exited counts
			// as the free-mechanic step.
			if (selectedMechanicOption == 0 && TutorialManager.Instance.MechanicStep < MechanicTutorialStep.Exited && TutorialManager.Instance.MechanicStep > MechanicTutorialStep.None) {
				TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.FreeMechanicUsed);
				MenuTutorialItems.instance.mechanicBuy.SetActive(false); 
				MenuTutorialItems.instance.mechanicLeave.SetActive(true);
			}

			// Sets the mechanic race count to the option's raceCount. Refresh then shows the
			// active group with that count.
			PlayerData.SetMechanicRaces(mhd.raceCount);
			Refresh();
		}
		else
		{
			PopupManager.CreateInsufficientGoldPopup("popup_mech_not_enough", null);
		}
	}
	
	
	void StoreInitialized()
	{
		// Update the texts with local price strings
		tankUpgradePriceDisplay.text = StoreManager.GetPriceStringFor("ext_fuel");
		unlimitedFuelPriceDisplay.text = StoreManager.GetPriceStringFor("unlimited_fuel");
		
		// Unhook as we got the value
		StoreManager.Initd -= StoreInitialized;
	}
	
	void MechanicHelp1Action()
	{
		TryBuyingMechanic(0);
	}
	
	void MechanicHelp2Action()
	{
		TryBuyingMechanic(1);
	}
	
	void MechanicHelp3Action()
	{
		TryBuyingMechanic(2);
	}
	
	/// <summary>
	/// Handlers for PlayerData events; they are subscribed only while the pane is showing.
	/// </summary>
	void UpgradeTankSuccess()
	{
		Refresh();
		MenuControl.instance.GoBack();
	}
	
	void UnlimitedFuelBought()
	{
		Refresh();
		MenuControl.instance.GoBack();
	}
	
	void FullRefillAction()
	{
		// Spends fullRefillCost of premium currency. Only when that spend succeeds are the refill
		// counted, the fuel refilled and the pane left.
		if (PlayerData.TrySpendingPremium(mechanicData.fullRefillCost))
		{
			AdditionalAnalyticsData.TotalRefillsBought++;
			Analytics.ReportEvent("premium_fuel", new Dictionary<string, object>
				                      { { "refills_total", AdditionalAnalyticsData.TotalRefillsBought } });
			PlayerData.RefillFuel();
			Refresh();
			MenuControl.instance.GoBack();
		}
		else
		{
			PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
		}
	}
	
	void UpgradeTankAction()
	{
		if (Device.IsConnected())
		{
			// Only starts the store purchase. The pane redraws through UpgradeTankSuccess or
			// UnlimitedFuelBought when PlayerData raises its events.
			StoreManager.PurchaseItem("ext_fuel");
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	void UnlimitedTankAction()
	{
		if (Device.IsConnected())
		{
			StoreManager.PurchaseItem("unlimited_fuel");
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}
	
	// Free fuel button clicked
	void FreeFuelAction()
	{
		isFreeFuelChosen = true;
		Refresh();
	}
	
	// Free fuel - watch action
	void WatchAction()
	{
		if (!Connectivity.Instance.IsConnected())
		{
			PopupManager.CreateNoNetPopup();
			return;
		}
		
		// No reward is handled here. This method only asks AdManager to show the video.
		AdManager.Instance.TryShowRewardedVideo();
	}
	
	public override bool CanHide ()
	{
		// Hiding is refused while the free-fuel subview is active. PrepareToHide switches back to
		// the normal fuel view.
		return !freeFuelGroup.activeSelf;
	}

	public override void PrepareToHide ()
	{
		if (isFreeFuelChosen) {
			isFreeFuelChosen = false;
			Refresh ();
		}
	}
	
	void BackAction()
	{
		MenuControl.instance.GoBack();
	}
	
	
	/// <summary>
	/// Checks connectivity first. The icon renderers that SocialMedia may change were handed to it
	/// in Refresh.
	/// </summary>
	public void FollowOnTwitter()
	{
		if (!Connectivity.Instance.IsConnected())
		{
			PopupManager.CreateNoNetPopup();
			return;
		}
		SocialMedia.instance.FollowOnTwitter();
	}
	
	public void Tweet()
	{
		if (!Connectivity.Instance.IsConnected())
		{
			PopupManager.CreateNoNetPopup();
			return;
		}
		SocialMedia.instance.TweetForFuel();
	}
}
