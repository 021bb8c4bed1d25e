/*
 * Shows the end-of-race screen and walks the player from the race result to what comes next. On
 * its first show, ShowResults reads Race.current, fills the player and opponent panels, starts the
 * reward count-up and records the outcome and total reward in player and profile data. It then
 * schedules three delayed steps: the new-best marker at 4 seconds, and at 5 seconds the follow-up
 * popups and the top-bar refresh, timed with the bottom bar sliding in. A tap or the back key runs
 * SkipAction, which completes all tweens and runs whichever delayed step the bestShown,
 * popupsRolled and topBarRefreshed flags show has not run yet. Hiding restores pre-race upgrades
 * and clears Race.current.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ResultsPane : Pane {


	/// <summary>
	/// Copied from Race.current in ShowResults and kept here, so the button handlers can still
	/// reach the race data after WillHide sets Race.current to null.
	/// </summary>
	public Race race;

	public ResultsRacerInfo playerDisplay;
	public ResultsRacerInfo opponentDisplay;
	public ResultsRewards rewardDisplays;

	public GameObject newBest;

	public GameObject skipCollider;

	public TextMesh totalCashDisplay;
	public TextMesh totalPremiumDisplay;
	public GameObject totalPremiumGroup;
	public GameObject restartButton;

	/// <summary>
	/// Set only for races that are neither Daily nor Tutorial; for those variants it keeps its
	/// initial false, so ShowBest leaves the new-best marker hidden.
	/// </summary>
	private bool isPlayerBest = false;

	public Transform bottomBar;
	public ResultsButtonGroup buttons;
	public ResultsCarAnim carAnim;

	/// <summary>
	/// Each of these three flags records that one delayed step has run, so SkipAction runs only the
	/// steps still pending.
	/// </summary>
	private bool bestShown;
	private bool popupsRolled;
	private bool topBarRefreshed;
	/// <summary>
	/// Stops a repeated WillShow from awarding the same race rewards a second time.
	/// </summary>
	private bool shownResults;
	/// <summary>
	/// Lets RollOutPopups open the ranking window once; when it closes, RollOutPopups runs again
	/// and this flag sends it past the ranking branch.
	/// </summary>
	private bool shownRankingWindow = false;
	/// <summary>
	/// Set only after the connectivity check passes, so a tap made while offline can be retried.
	/// </summary>
	private bool shared = false;
    /// <summary>
    /// SkipAction can be reached by both a tap and the back key; this flag makes it run once.
    /// </summary>
    private bool skippedAlready = false;
    

    protected override void WillShow() {
		base.WillShow();
		if (!shownResults) {
			ShowResults();
		}
		// Removed again in WillHide and WillDestroy, so the handler is never added twice across
		// shows.
		PlayerData.FuelTankExtendedEvent += FuelTankExtendedCallback;
		MenuControl.InputSuppressed = true;
	}

	protected override void ShowFinished ()
	{
		base.ShowFinished ();
		// The skip collider is on while the intro animations run; input is released then, so a tap or
		// the back key can skip them (CanHide keeps the pane until the collider is off).
		MenuControl.InputSuppressed = !skipCollider.activeSelf;
	}

	protected override void WillHide() {
		base.WillHide();
		carAnim.Clear();
		carAnim.SetActive(false);
		MenuControl.instance.RemovePane(type);
		PlayerData.FuelTankExtendedEvent -= FuelTankExtendedCallback;
		// Pre-race upgrades exist only when the race was run with a temporary setup; restoring
		// them also needs the info bar's car reset so it shows the real car again.
		if (CarManager.Instance.preRacePlayerUpgrades != null) {
			CarManager.Instance.RestorePreRaceUpgrades();
			InfoBar.instance.ResetCar();
		}
		// ShowResults, FillPlayerResult and FillOpponentResult all read Race.current, so they must
		// run before this point.
		Race.current = null;
	}

	public void ShowResults ()
	{
		this.race = Race.current;
		rewardDisplays.SetActive(true);
		FillPlayerResult();
		FillOpponentResult();
		// The win bonus counts only for a won race that is not Daily; a won Daily race passes
		// false here. The same condition sets the decal cash shown below to 0.
		Reward totalReward = race.GetTotalReward(race.HasPlayerWon() && race.RaceVariant != RaceVariant.Daily);
		rewardDisplays.SetAnimated(
			race.GetBaseReward().Cash,
			race.GetIdealShiftReward().Cash,
			race.GetIdealStartReward().Cash,
			race.HasPlayerWon()  && race.RaceVariant != RaceVariant.Daily ? race.GetDecalReward().Cash : 0,
			totalReward.PremiumCurrency,
			3.5f
		);
		// Daily and Tutorial races do not update best times or per-car win counts.
		if (race.RaceVariant != RaceVariant.Daily && race.RaceVariant != RaceVariant.Tutorial) {
			string raceCarId = CarManager.Instance.CurrentPlayerCarId;
			isPlayerBest = ProfileData.RaceCompleted(race.raceData.distance, race.playerResult.timeMillis, race.raceData.Tier, raceCarId);
			if (race.HasPlayerWon()) {
				ProfileData.RaceWonWithCar(raceCarId);
			}
		}
		newBest.SetActive(false);
		// The reward is added in full right away while the panel is still counting up;
		// RefreshTopBarVals runs five seconds later, or on skip.
		PlayerData.AddReward(totalReward, false);
		GameSessionInfo.RaceCompleted(race.raceData, race.HasPlayerWon());

		ProfileData.AddShifts(race.playerResult.earlyShifts, race.playerResult.perfectShifts, race.playerResult.lateShifts);
		if (race.isPlayerBoosted) {
			ProfileData.AddPowerBoost();
        }
		ProfileData.AddReward(totalReward);
		
		// Will this bar be empty?
		if (RaceManager.Instance.GetLowestPendingDemoTier() != null || 
		   (!TutorialManager.Instance.IsDone() && !TutorialManager.Instance.StepIsDone(TutorialStep.BossRaceLost)))
			buttons.SetForUnlockedTier();
		else 
			buttons.SetFor(race.HasPlayerWon(), race.RaceVariant, race.playerResult.timeMillis, race.opponentResult.timeMillis);

		// The bottom-bar tween and two of the invokes below share this delay, so the bar, the
		// popups and the top-bar refresh all arrive together.
		float delayBeforeBottomBarAppears = 5f;
		// From() with SetRelative starts the bar 600 units below its placed local Y and moves it
		// up into place. OnStart fires when the delay ends, which switches skipping off.
		bottomBar.DOLocalMoveY(-600, 0.5f).From().SetRelative(true).SetDelay(delayBeforeBottomBarAppears).SetEase(Ease.OutSine).OnStart(BottomBarWillAppear);
		carAnim.Play();
		// ShowBest runs at 4 seconds, one second before the bottom bar.
		this.Invoke(new MonoBehExtensions.Task(ShowBest), 4f);
		this.Invoke(new MonoBehExtensions.Task(RollOutPopups), delayBeforeBottomBarAppears);
		this.Invoke(new MonoBehExtensions.Task(RefreshTopBarVals), delayBeforeBottomBarAppears);

		// Only ranking and boss races are reported. ReportResultToAnalytics also reads
		// opponentResult, so it needs an opponent.
		if (race.RaceVariant == RaceVariant.Influence || race.RaceVariant == RaceVariant.Boss) {
			ReportResultToAnalytics();
		}
		shownResults = true;
	}

	private void ShowBest() {
		bestShown = true;
		newBest.SetActive(isPlayerBest);
	}

	/// <summary>
	/// Turning the skip collider off makes CanHide return true, and input is released for the bar's
	/// buttons.
	/// </summary>
	private void BottomBarWillAppear() {
		this.Invoke(new MonoBehExtensions.Task(PlayBottomBarSound), 0.3f);
		skipCollider.SetActive(false);
		MenuControl.InputSuppressed = false;
	}

	private void PlayBottomBarSound() {
		MenuAudio.instance.PlayWoosh2();
	}

	/// <summary>
	/// By now shownRankingWindow is true, so this call moves on to the later popup branches.
	/// </summary>
	private void RankingWindowClosed() {
		RollOutPopups();
	}

	/// <summary>
	/// Each call picks at most one follow-up, in this order: the pending boss-car intro, the return
	/// to the Daily pane, the ranking window after a won Influence race, and then, only once the
	/// tutorial is done, a decal prompt, an upgrade tip, a special promotion, a mechanic tip, or
	/// else pending level awards.
	/// </summary>
	private void RollOutPopups()
	{
		popupsRolled = true;
		PromotionManager prMng = PromotionManager.Instance;
		if (prMng.PendingBossCarTier != null) {
			CharacterPopup p = PopupManager.GetCleanCharPopup();
			p.Init(MenuControl.instance.ShowPendingBossCar);
			p.SetPic("agent");
			p.SetLabel("popup_boss_hello_label");
			p.SetBody("popup_boss_car_intro");
			p.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowPendingBossCar, true, "popup_sure"));
		} else if (race.RaceVariant == RaceVariant.Daily) {
			// The next navigation is forced to the Daily pane. A win also prepares that pane's
			// animation.
			MenuControl.instance.forceNextPane = PaneType.Daily;
			if (race.HasPlayerWon()) {
				MenuControl.instance.dailyPane.SetForAnimation();
			}
		} else if (!shownRankingWindow && race.RaceVariant == RaceVariant.Influence && race.HasPlayerWon()) {
			RankingWindow rWindow = MenuControl.instance.rankingWindow;
			// Variants that can use multiplayer show the multiplayer ranking window instead.
			if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant))
				rWindow = MenuControl.instance.rankingWindowMultiplayer;
			rWindow.SetForTier(race.raceData.Tier, true);
			rWindow.AnimateForNext();
			rWindow.SetButtonAction(RankingWindowClosed);
			rWindow.Show();
			shownRankingWindow = true;
		} else {
			// While the tutorial is unfinished, no popup appears and pending levels are not
			// awarded here.
			if (!TutorialManager.Instance.IsDone())
				return;
			PlayerCar pCar = CarManager.Instance.CurrentPlayerCar;
			// The post-decrement compares the old value before lowering it, and it runs only when
			// the first two conditions pass. After a reset to 4, qualifying calls see 4, 3, 2 and
			// 1 without a prompt, and the fifth sees 0 and prompts.
			if (pCar.NeedsCustomization() && race.RaceVariant != RaceVariant.Daily && pCar.decalPromptCounter-- <= 0) {
				pCar.decalPromptCounter = 4;
				CharacterPopup p1 = PopupManager.GetCleanCharPopup();
				p1.Init();
				p1.SetPic("agent");
				p1.SetLabel("popup_boss_hello_label");
				p1.SetBody("popup_get_decal");
				p1.SetButtons(
					new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
					new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowCustomize, true, "popup_sure")
				);

			} else {
				// On a loss, timesLostLastRace values of 0, 3, 6 and so on pass the modulo test.
				// Maxed cars, Modified races, Daily races and pending level-ups get no upgrade
				// tip.
				if (!PlayerData.IsLevelPending() && !race.HasPlayerWon() && GameSessionInfo.timesLostLastRace % 3 == 0 && 
				    !CarManager.Instance.CurrentPlayerCar.IsUpgradedToMax() && race.RaceVariant != RaceVariant.Modified && race.RaceVariant != RaceVariant.Daily) {
					CharacterPopup p1 = PopupManager.GetCleanCharPopup();
					p1.Init();
					p1.SetPic("agent");
					p1.SetLabel("popup_boss_hello_label");
					p1.SetBody("popup_consecutive_losses");
					p1.SetButtons(
						new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
						new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowUpgrades, true, "popup_sure")
					);
				}
				else if (!PlayerData.IsLevelPending() && PromotionManager.Instance.IsEligibleForSpecialPromo()) {
					CharacterPopup p1 = PopupManager.GetCleanCharPopup();
					p1.Init(GoToSpecialPromotion);
					p1.SetPic("agent");
					p1.SetLabel("popup_boss_hello_label");
					p1.SetBody("popup_special_promotion");
					p1.SetButtons(
						new PopupButtonParams(PopupButton.Variant.Orange, GoToSpecialPromotion, true, "popup_ok")
					);
				}
				else if (!PlayerData.IsLevelPending() && !race.HasPlayerWon() && GameSessionInfo.timesLostLastRace % 2 == 0 &&
				         RaceManager.Instance.CalcRelativeDifficultyByTime(race.raceData.Tier, race.raceData.targetTime, race.playerCarParams.GetSimTime(false, false)) != RaceDifficulty.Impossible) {
					// Even loss counts pass here, but this branch comes after the modulo-3 branch,
					// so a count of 6 gets the upgrade tip when that tip's other conditions hold.
					// The tip is skipped when the difficulty, rated from the target time and the
					// player car's simulated time, is Impossible.
					CharacterPopup p1 = PopupManager.GetCleanCharPopup();
					p1.Init();
					p1.SetPic("mechanic");
					p1.SetLabel("popup_boss_hello_label");
					p1.SetBody("popup_losses_mechanic");
					p1.SetButtons(
						new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
						new PopupButtonParams(PopupButton.Variant.Orange, MechanicAction, true, "popup_ok")
					);
				} else {
					// Level awards are reached only when no popup was chosen above.
					CheckForLevels();
				}
			}
		}
	}

	private void CheckForLevels() {
		MenuControl.instance.AwardPendingLevels();
	}

	private void RefreshTopBarVals()
	{
		topBarRefreshed = true;
		PlayerData.Refresh();
	}

	/// <summary>
	/// In a multiplayer race the name comes from the multiplayer player; otherwise it comes from
	/// PlayerData. Daily races use the race's car-name override. The winner's panel gets
	/// StartAnimation(1f) and the loser's gets 2f, mirroring the opponent panel.
	/// </summary>
	private void FillPlayerResult() {
		playerDisplay.SetActive(true);
		Race.Result playerResult = race.playerResult;
		CarData carData = CarManager.Instance.GetCar(race.playerCarParams.id);
		string playerCarName = race.RaceVariant == RaceVariant.Daily ? (race.raceData as DailyRaceData).carNameOverride : carData.displayName;
		
		if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant) && MultiplayerController.IsInMultiplayerRace && MultiplayerController.instance != null)
			playerDisplay.SetRacer(MultiplayerController.instance.currentPlayerAsOpp.Name.ShortenTo(14), playerCarName, race.playerCarParams.Rating, carData.tier);
		else
			playerDisplay.SetRacer(PlayerData.Name.ShortenTo(14), playerCarName, race.playerCarParams.Rating, carData.tier);
		if (race.RaceVariant == RaceVariant.Daily) {
			playerDisplay.SetPolice();
		}
		
		if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant) && MultiplayerController.instance != null && MultiplayerController.instance.playerAvatarTex != null && MultiplayerController.IsInMultiplayerRace)
			playerDisplay.SetMultiplayerAvatar(MultiplayerController.instance.playerAvatarTex);

		playerDisplay.SetRaceResult(race.HasPlayerWon(), playerResult.timeMillis, playerResult.finishSpeed, playerResult.timeTo60Millis, playerResult.timeTo100Millis);
		playerDisplay.StartAnimation(race.HasPlayerWon() ? 1f : 2f);
	}

	/// <summary>
	/// Without an opponent the panel is hidden. In a multiplayer race the car data and name come
	/// from the current multiplayer opponent. A Boss race uses its own picture id if set, or else
	/// the tier's boss group map picture.
	/// </summary>
	private void FillOpponentResult() {
		if (race.opponent != null) {
			opponentDisplay.SetActive(true);
			Race.Result opponentResult = race.opponentResult;
			CarData carData = CarManager.Instance.GetCar(race.opponent.carParams.id);
			
			if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant) && MultiplayerController.IsInMultiplayerRace)
				carData = CarManager.Instance.GetCar(MultiplayerController.instance.currentOpponent.carParams.id);
			
			if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant) && MultiplayerController.IsInMultiplayerRace)
				opponentDisplay.SetRacer(MultiplayerController.instance.currentOpponent.Name.ShortenTo(14), carData.displayName, race.opponent.rating, carData.tier);
			else
				opponentDisplay.SetRacer(race.opponent.Name, carData.displayName, race.opponent.rating, carData.tier);
			if (race.RaceVariant == RaceVariant.Daily) {
				opponentDisplay.SetCriminal((race.raceData as DailyRaceData).criminalPicIndex);
			} else if (race.RaceVariant == RaceVariant.Boss) {
				string picId = (race.raceData as BossRaceData).picIdOverride;
				if (string.IsNullOrEmpty(picId)) {
					BossRaceGroup bossGroup = RaceManager.Instance.GetTierData(race.raceData.Tier).bossRaceGroup;
					picId = bossGroup.mapPicId;
				}
				opponentDisplay.SetBoss(MenuSprites.Instance.GetMapSprite(picId));
			}
			
			if (MultiplayerController.CanUseMultiplayer(Race.current.raceData.Variant) && MultiplayerController.instance != null && MultiplayerController.instance.opponentAvatarTex != null && MultiplayerController.IsInMultiplayerRace)
				opponentDisplay.SetMultiplayerAvatar(MultiplayerController.instance.opponentAvatarTex);
			
			opponentDisplay.SetRaceResult(!race.HasPlayerWon(), opponentResult.timeMillis, opponentResult.finishSpeed, opponentResult.timeTo60Millis, opponentResult.timeTo100Millis);
			opponentDisplay.StartAnimation(race.HasPlayerWon() ? 2f : 1f);
			// After 3.5 seconds the panel slides 800 units down from its current position, and the
			// swish plays as the slide starts.
			opponentDisplay.transform.DOLocalMoveY(-800, 0.5f).SetDelay(3.5f).SetRelative().OnStart(OpponentWillHide);
		} else {
			opponentDisplay.SetActive(false);
		}
	}

	private void OpponentWillHide() {
		MenuAudio.instance.PlaySwish();
	}

	public override void Refresh() {
		base.Refresh();
	}

	private void GoToSpecialPromotion()
	{
		// The dealer pane is set up for the special promo before navigating, so it opens in that
		// mode.
		MenuControl.instance.dealerPane.SetForSpecialPromo();
		MenuControl.instance.GoBackTo(PaneType.CarShop);
	}

	#region Menu Button Actions

	/// <summary>
	/// The pane stays until the intro ends, either through BottomBarWillAppear or through
	/// SkipAction.
	/// </summary>
	public override bool CanHide() {
		return !skipCollider.activeSelf;
	}

	/**
	 * For when back button is used.
	 */
	public override void PrepareToHide() {
		// SkipAction turns off the skip collider, so CanHide returns true afterwards.
		SkipAction();
    }

	/**
	 * For when the screen is tapped.
	 */
	private void SkipAction()
	{
	    if (skippedAlready)
	        return;
	    skippedAlready = true;

		rewardDisplays.SetActive(true);
		opponentDisplay.SetActive(false);
		carAnim.ForceFinish();
		// This completes every running DOTween tween, not only this pane's.
		DOTween.CompleteAll();
		rewardDisplays.ForceFinish();
		// Pending Invoke calls on this component are stopped; the flag checks below then run each
		// delayed step that has not run yet.
		CancelInvoke();
		if (!bestShown) {
			ShowBest();
		}
		if (!popupsRolled) {
			RollOutPopups();
		}
		if (!topBarRefreshed) {
			RefreshTopBarVals();
		}
		skipCollider.SetActive(false);
	}

	private void RestartAction() {
		MultiplayerController.RaceWasRestarted = true;
		MenuControl.instance.GoRace(race.raceData);
	}

	/// <summary>
	/// The skip flag is set only once a connection exists, so a tap made while offline does not
	/// block a later share.
	/// </summary>
	private void ShareAction() {
		if (!Connectivity.Instance.IsConnected()) {
			PopupManager.CreateNoNetPopup();
			return;
		}
		if (shared)
			return;
		shared = true;

		RaceData currRace = race.raceData;

		// The order in the placeholdersList corresponds to the placeholders' index

		string tierLabel = currRace.Variant == RaceVariant.Daily ? (currRace as DailyRaceData).carNameOverride : race.raceData.Tier.ToString();
		// The position for this race variant is looked up in the tier's data.
		int currentPosition = RaceManager.Instance.GetTierData(race.raceData.Tier).GetPositionInRace(currRace.Variant);
		string[] placeholdersList = { currRace.opponent.Name, currentPosition.ToString(), StringManager.Get(race.raceData.NameId), string.Format(StringManager.Get("tier_label"), tierLabel) };
		string x = "0", y = "500";

		ShareList.UpdateShareParameters(ShareList.ShareName.RaceWon, null, placeholdersList, x, y);

		SocialMedia.TryShare(ShareList.shares[ShareList.ShareName.RaceWon], SocialMedia.Share.ShareType.Facebook);
    }

	private void ProfileAction() {
		MenuControl.instance.GoBackTo(PaneType.Profile);
	}

	/// <summary>
	/// The click is counted and reported even when no video ad is ready, in which case nothing else
	/// happens.
	/// </summary>
	private void FreeFuelAction() {
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_video");
		if (AdManager.IsVideoAdReady()) {
			AdManager.Instance.TryShowRewardedVideo();
		}
	}

	private void RefillAction() {
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_refill");
		// On success the refill is counted, reported and applied, and the middle button group is
		// hidden; if the player cannot afford it, an insufficient-funds popup appears instead.
		if (PlayerData.TrySpendingPremium(GameData.instance.mechanic.fullRefillCost)) {
			AdditionalAnalyticsData.TotalRefillsBought++;
			Analytics.ReportEvent("premium_fuel", new Dictionary<string, object>() {
				{ "refills_total", AdditionalAnalyticsData.TotalRefillsBought }
			});
			PlayerData.RefillFuel();
			buttons.middleGroup.SetActive(false);
		} else {
			PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
		}
	}

	private void ExtendAction() {
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_extend");
		// The purchase is attempted only when the tank is not extended yet and a connection
		// exists; the middle group is hidden later by FuelTankExtendedCallback.
		if (!PlayerData.FuelTankExtension && Device.IsConnected()) {
			StoreManager.PurchaseItem("ext_fuel");
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

	private void CustomizeAction() {
		GameSessionInfo.resultsOfferClicks++;
		MenuControl.instance.GoBackTo(PaneType.Customize);
	}

	private void UpgradeAction() {
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("mech_upgr");
		MenuControl.instance.GoBackTo(PaneType.Upgrades);
	}

	private void SpecialPromoAction()
	{
		GameSessionInfo.resultsOfferClicks++;
		MenuControl.instance.GoBackTo(PaneType.CarShop);
	}

	private void MechanicAction() {
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("mech_boost");
		MenuControl.instance.GoBackTo(PaneType.Mechanic);
	}

	private void IAPAction() {
		// A flag rather than a counter, so it is reported as whether any IAP offer was clicked.
		GameSessionInfo.resultsOfferIAPClicked = true;
		ReportBarClickToAnalytics(buttons.currentIAPId);
		if (Device.IsConnected()) {
			StoreManager.PurchaseItem(buttons.currentIAPId);
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

	/// <summary>
	/// Leaving the pane also ends the multiplayer race state and refreshes the ranking opponents.
	/// </summary>
	private void GoNext() {
		MenuControl.instance.GoBack ();
		if (MultiplayerController.CanUseMultiplayer()) {
			MultiplayerController.IsInMultiplayerRace = false;
			MultiplayerController.instance.SetRankingOpponents();
		}
	}

	private void NextAction() {
		// When AdManager reports a return from a game, the pane waits for the interstitial to
		// close; the handler unsubscribes itself so GoNext runs once.
		if (!AdManager.CameBackFromGame()) {
			GoNext();
		} else {
			AdManager.InterstitialClosedEvent += InterstitialAdClosed;
		}
	}

	private void InterstitialAdClosed() {
		AdManager.InterstitialClosedEvent -= InterstitialAdClosed;
		GoNext();
	}

	#endregion

	private void FuelTankExtendedCallback() {
		buttons.middleGroup.SetActive(false);
	}



	#region Analytics

	const string eventKey = "race_end_basic";

	/// <summary>
	/// Sends three events. For an Influence race the id is built as "ranking_" plus the tier and
	/// step plus one, so tier 2, step 0 gives "ranking_2_1". A decal counts only when its cash
	/// bonus is positive, giving "s_decal" for a cash price and "g_decal" otherwise. time_diff is
	/// negative when the player was faster: 10200 minus 10500 gives -300. Each upgrade level is
	/// prefixed with "u", so level 3 becomes "u3".
	/// </summary>
	private void ReportResultToAnalytics() {
		RaceData raceData = race.raceData;
		string raceId = null;
		if (raceData.Variant == RaceVariant.Influence) {
			var careerRaceData = raceData as ProgressableRaceData;
			raceId = "ranking_" + careerRaceData.Tier + "_" + (careerRaceData.step + 1);
		} else {
			raceId = RaceManager.Instance.GetLastBossAnalyticsId();
        }
        string whichDecal = "no_decal";
        var decal = race.playerCarParams.GetCarDecal();
        if (decal != null && decal.cashBonus > 0) {
            whichDecal = decal.price.HasCashPrice() ? "s_decal" : "g_decal";
        }

		Analytics.ReportEvent(eventKey, new Dictionary<string, object>() {
			{ "win_status", race.HasPlayerWon() },
			{ "difficulty", race.GetRaceDifficulty().ToString() },
			{ "race_id", raceId },
			{ "time_diff", race.playerResult.timeMillis - race.opponentResult.timeMillis },
			{ "current_tier", RaceManager.Instance.UnlockedTier },
			{ "boost_used", Race.current.isPlayerBoosted },
			{ "race_in_session", GameSessionInfo.totalGameCount },
            { "last_boss", RaceManager.Instance.GetLastBossAnalyticsId() },
            { "which_decal", whichDecal },
            { "burned_fuel", ProfileData.TotalUsedFuel }
        });

		// Part 2, cars
		var carParams = race.playerCarParams;
		Analytics.ReportEvent("race_end_upg", new Dictionary<string, object>() {
			{ "upg_engine", ("u" + carParams.upgradeLevels[UpgradeType.Engine]) },
			{ "upg_turbo", ("u" + carParams.upgradeLevels[UpgradeType.Turbo]) },
			{ "upg_intake", ("u" + carParams.upgradeLevels[UpgradeType.Intake]) },
			{ "upg_nitro", ("u" + carParams.upgradeLevels[UpgradeType.Nitro]) },
			{ "upg_body", ("u" + carParams.upgradeLevels[UpgradeType.Body]) },
			{ "upg_tires", ("u" + carParams.upgradeLevels[UpgradeType.Tires]) },
			{ "upg_gearbox", ("u" + carParams.upgradeLevels[UpgradeType.Gearbox]) }
		});

		Analytics.ReportEvent("race_end_eco_skill", new Dictionary<string, object>() {
			{ "current_silver", PlayerData.Cash },
			{ "current_gold", PlayerData.PremiumCurrency },
			{ "total_silver", ProfileData.TotalCash },
			{ "total_gold", ProfileData.TotalPremium },
			{ "car_power", carParams.Stats.power },
			{ "early_count", race.playerResult.earlyShifts },
			{ "perfect_count", race.playerResult.perfectShifts },
			{ "late_count", race.playerResult.lateShifts },
			{ "street_race_count", RaceManager.Instance.TotalStreetRacesCompleted },
			{ "limited_race_count", RaceManager.Instance.TotalModifiedRacesCompleted }
		});
	}

	/// <summary>
	/// Sends the clicked action with the session's bar show count, click count and IAP-clicked
	/// flag; the callers raise the click count before calling here.
	/// </summary>
	private void ReportBarClickToAnalytics(string actionName) {
		Analytics.ReportEvent("result_bar", new Dictionary<string, object>() {
			{ "result_bar_id", actionName },
			{ "result_bar_show", GameSessionInfo.resultsOfferShownTimes },
			{ "result_bar_click", GameSessionInfo.resultsOfferClicks },
			{ "purchase_clicked", GameSessionInfo.resultsOfferIAPClicked }
		});
	}

	#endregion

	public override void WillDestroy ()
	{
		base.WillDestroy ();
		// Also unsubscribes here, in case the pane is destroyed while it is shown.
		PlayerData.FuelTankExtendedEvent -= FuelTankExtendedCallback;
	}
}
