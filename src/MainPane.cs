/*
 * Drives the main menu pane. Each time the pane is about to show, it sets the warning marks on the
 * menu buttons from the current car. It then shows at most one prompt, chosen in priority order:
 * save conflict, free fuel refill, fuel or daily notification request, then the starter pack
 * offers. The remaining methods are button handlers that open other panes, plus a slide-out button
 * bar whose rest position is captured on the first finished show. While enabled, the pane polls
 * the social notification icon once a second and listens for save conflicts raised by
 * DistributedPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using Prime31;

public class MainPane : Pane
{	
	public GameObject dailyButton;
	public SpriteRenderer[] mapGlows;
	/// <summary>
	/// Glow being tweened right now; AnimateGlow sets it and ChangeCurrentGlowAlpha writes to it on
	/// every tween step.
	/// </summary>
	SpriteRenderer currentMapGlow;
	public Transform buttonBar;
	public GameObject buttonBarItems;
	/// <summary>
	/// Bar position recorded by the first ShowFinished; the toggle offsets from it, so it is a zero
	/// vector until then.
	/// </summary>
	Vector3 initialBarPos;
	bool buttonBarInitialized;
	
	public GameObject customizeMark;
	public GameObject upgradesMark;
	public GameObject dealerMark;
	public GameObject dailyMark;
	
	/// <summary>
	/// True while the bar is slid out; HideFinished closes it, so the pane always reopens with the
	/// bar in.
	/// </summary>
	bool buttonBarVisible;
	public SocialPromotionWindow socialPromotionWindow;

	public StarterPackCountdownDisplay starterPackCountdown;

	public GameObject notifIcon;

	/// <summary>
	/// Set once a conflict popup has been built, so repeated events or shows don't stack a second
	/// popup for the same pending save.
	/// </summary>
	bool isShowingSaveConflict;
	
	protected override void WillShow()
	{
		base.WillShow();
		CheckSocialPromoStatus();
		PlayerCar car = CarManager.Instance.CurrentPlayerCar;
		if (car != null) {
			// True when the player owns at least one car in the clamped unlocked tier; with zero
			// such cars the dealer mark lights up even if no car is new.
			bool hasCarForCurrentTier = CarManager.Instance.GetPlayerCarCountForTier(RaceManager.Instance.ClampedUnlockedTier) > 0;
			customizeMark.SetActive(car.NeedsCustomization());
			upgradesMark.SetActive(car.HasAnyNewUpgrades());
			// first time - regardless of play cars in non-current tier - put everything in warning mode
			dealerMark.SetActive(CarManager.Instance.AnyNewCars() || !hasCarForCurrentTier);
			dailyMark.SetActive(DailyManager.Instance.CanRace());
		} else {
			// no current car impossible
			customizeMark.SetActive(false);
			upgradesMark.SetActive(false);
			dealerMark.SetActive(false);
			dailyMark.SetActive(false);
		}
		
		// make sure save collision is shown first - need to have loaded it from somewhere first.
		if (DistributedPrefs.SaveConflictExists()) {
			ShowSaveConflictWindow();
		}
		else if(PlayerData.Fuel == 0 && TutorialManager.Instance.IsDone() && !PromotionManager.Instance.FreeFuelRefillUsed) {
			// The free refill is offered at most once, since the flag is set before the popup
			// appears, and only when fuel is exactly zero after the tutorial.
			PromotionManager.Instance.MarkFreeFuelUsed();
			var popup = PopupManager.GetCleanCharPopup();
			// Refill is wired both to Init and to the OK button, so either path refills the fuel.
			popup.Init(() => {
				PlayerData.RefillFuel();
			});
			popup.SetPic("agent");
			popup.SetBody("popup_free_refill");
			popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, () => {
				PlayerData.RefillFuel();
			}, true, "popup_ok"));
		}
		// this way we prevent engine notifs from rolling over daily notifs
		else if(PlayerData.Fuel == 0 && Notifications.CanAskForNotifs(Notifications.Place.Fuel)){
			MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Fuel);
		} 
		else if(DailyManager.Instance.CooldownSeconds > 0 && Notifications.CanAskForNotifs(Notifications.Place.Daily)) {
			MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Daily);
		}
		else {
			// do this only if nothing above propted- we don't want to annoy players with too many windows in a row
			bool anyWindowShown = false;
			
			// A zero prompt counter means a starter pack prompt is due; the counter is reset after
			// the changed-pack popup is built.
			if(PromotionManager.Instance.starterPackPromptCounter == 0) {
				if(PromotionManager.Instance.HasStarterPackActive()) {
					//changes the pack if non viable, without giving a refresh consumable
					PromotionManager.Instance.GetNewStarterPack(false, true);
					var popup = PopupManager.GetCleanCharPopup();
					popup.Init(MenuControl.instance.starterPackWindow.ShowForCurrent);
					popup.SetBody("starter_pack_changed");
					popup.SetPic("agent");

					popup.SetButtons(
						new PopupButtonParams(
							PopupButton.Variant.Orange, 
							MenuControl.instance.starterPackWindow.ShowForCurrent, 
							true, 
							"popup_ok" )
					);
					
					PromotionManager.Instance.ResetStarterPackCounter();
					
					anyWindowShown = true;
				}
				else {
					//tries to assign a pack, giving a refresh consumable
					PromotionManager.Instance.GetNewStarterPack(true, false);
					// The window opens directly only if the assignment actually produced an active
					// pack.
					if(PromotionManager.Instance.HasStarterPackActive()) {
						anyWindowShown = true;
						MenuControl.instance.starterPackWindow.ShowForCurrent();
					}
				}
			}
			
			// Skipped when the block above already showed a window. A new pending pack wins over
			// the last-chance notice, which appears once the pack's remaining seconds go negative.
			if(PromotionManager.Instance.HasStarterPackActive() && !anyWindowShown) {
				if(PromotionManager.Instance.HasNewStarterPackPending()) {
					// Marking it shown first keeps the same new pack from being announced again on
					// the next show.
					PromotionManager.Instance.MarkNewStarterPackShown();
					var popup = PopupManager.GetCleanCharPopup();
					popup.Init(MenuControl.instance.starterPackWindow.ShowForCurrent);
					popup.SetBody("starter_pack_changed");
					popup.SetPic("agent");

					popup.SetButtons(
						new PopupButtonParams(
							PopupButton.Variant.Orange, 
							MenuControl.instance.starterPackWindow.ShowForCurrent, 
							true, 
							"popup_ok" )
					);
				}
				else if(PromotionManager.Instance.SecondsUntilCurrentPackEnd < 0) {
					var popup = PopupManager.GetCleanCharPopup();
					popup.Init(MenuControl.instance.starterPackWindow.ShowForCurrent);
					popup.SetBody("starter_pack_last_chance_entry");
					popup.SetPic("agent");
					popup.SetButtons(
						new PopupButtonParams(
							PopupButton.Variant.Orange, 
							MenuControl.instance.starterPackWindow.ShowForCurrent, 
							true, 
							"popup_ok" )
					);
				}
			}
		}
		
		// Countdown visibility follows the pack state left by all the calls above, whichever
		// prompt branch ran.
		if(PromotionManager.Instance.HasStarterPackActive()) {
			starterPackCountdown.RefreshTime();
			starterPackCountdown.gameObject.SetActive(true);
		}
		else {
			starterPackCountdown.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		// Polling starts at once and repeats every second. The event subscription is paired with
		// the removal in OnDisable, so the handler runs only while the pane is enabled and is
		// never added twice.
		InvokeRepeating("UpdateSocialNotifStatus",0f,1f);
		DistributedPrefs.SaveConflictEvent += ShowSaveConflictWindow;
	}

	void OnDisable()
	{
		CancelInvoke("UpdateSocialNotifStatus");
		DistributedPrefs.SaveConflictEvent -= ShowSaveConflictWindow;
	}

	protected override void ShowFinished()
	{
		base.ShowFinished();
		// Captures the bar's layout position only on the first completed show, while it sits
		// closed, and hides its items to match.
		if(!buttonBarInitialized){
			initialBarPos = buttonBar.localPosition;
			buttonBarInitialized = true;
			buttonBarItems.SetActive(false);
		}
	}
	
	protected override void HideFinished()
	{
		base.HideFinished();
		if(buttonBarVisible){
			// Closing through the toggle keeps the bar's position and item visibility in step for
			// the next show.
			ToggleButtonBarAction();
		}
	}

	void ShowCurrentStarterPack()
	{
		// Marks the entry as manual before opening the window, unlike the automatic ShowForCurrent
		// calls made from WillShow.
		GameSessionInfo.manuallyEnteredIntoStarter = true;
		MenuControl.instance.starterPackWindow.ShowForCurrent();
	}

	void ShowSaveConflictWindow()
	{
		// Guarded so the conflict is read and shown only once, even when both WillShow and
		// SaveConflictEvent trigger it.
		if(DistributedPrefs.SaveConflictExists() && !isShowingSaveConflict) {
			// data safety depends on this being the only reader
			isShowingSaveConflict = true;
			
			// The pending save is a JSON object of sections. Only the "Main" section's playerlevel
			// and totalraces values are read, as strings. For example "12" and "abc" give level 12
			// and races 1, because a failed or non-string parse falls back to 1.
			var json = JsonMapper.ToObject<Dictionary<string,Dictionary<string,object>>>(DistributedPrefs.pendingSave);
			if(json.ContainsKey("Main")) {
				var mainData = json["Main"] as Dictionary<string,object>;
				if(mainData != null) {
					var level = 1;
					var level_parsed = 1;
					if(mainData.ContainsKey("playerlevel")) {
						level = int.TryParse(
							mainData["playerlevel"] as string, out level_parsed) ? level_parsed : 1;
					}
					var races = 0;
					var races_parsed = 0;
					if(mainData.ContainsKey("totalraces")) {
						races = int.TryParse(
							mainData["totalraces"] as string, out races_parsed) ? races_parsed : 1;
					}
					
					var popup = PopupManager.GetCleanPopup();
					// Declining, through either Init or the No button, discards the pending save
					// and saves the current data.
					popup.Init(() => {
						DistributedPrefs.ClearSaveConflict();
						DistributedPrefs.Save();
					});
					popup.HideLabel();
					popup.SetBodyExplicit("We have detected a stored level " + level + 
						" save with " + races + " races. Do you want to load this save? " +
						"Note: your current progress on this device will be overwritten");
					popup.SetButtons(
						new PopupButtonParams(
							PopupButton.Variant.Grey, 
							() => {
								DistributedPrefs.ClearSaveConflict();
								DistributedPrefs.Save();
							}, 
							true, 
							"popup_no" ),
						new PopupButtonParams(
							PopupButton.Variant.Orange, 
							OverwriteCurrentSave, 
							true, 
							"popup_yes" )
					);
				}
			}
		}
	}

	void OverwriteCurrentSave()
	{
		// Re-parses the pending save and serializes only its "Main" section back to a JSON string
		// for the save manager.
		SaveManager.Instance.ForceLoadFromString(JsonMapper.ToJson(JsonMapper.ToObject(DistributedPrefs.pendingSave)["Main"]));
		// The conflict is cleared before the reload so the reloaded main pane does not offer the
		// same save again. Reloading the loaded level rebuilds everything from the new data.
		DistributedPrefs.ClearSaveConflict();
		Global.ForceReload(false);
		PopupManager.ClearAll();
		Application.LoadLevel(Application.loadedLevelName);
	}

	void ToggleSocialPromoWindowAction()
	{
		if(socialPromotionWindow.IsActive()) {
			socialPromotionWindow.Hide();
		} else {
			socialPromotionWindow.Show();
		}
	}
	
	void ToggleButtonBarAction()
	{
		buttonBarVisible = !buttonBarVisible;
		// Slides the bar 121 units right of its captured rest position when opening, and restores
		// that position when closing.
		if(buttonBarVisible) buttonBar.SetLocalPositionX(initialBarPos.x + 121);
		else buttonBar.SetLocalPositionX(initialBarPos.x);
		buttonBarItems.SetActive(buttonBarVisible);
	}
	
	void SocialRewardsAction()
	{
		MenuControl.instance.ShowPane(PaneType.SocialRewards);
	}
	
	void OptionsAction()
	{
		MenuControl.instance.ShowOptions();
	}
	
	void LeaderboardsAction()
	{
		MenuControl.instance.ShowLeaderboards();
	}

	void AchievementsAction()
	{
		MenuControl.instance.ShowAchievements();
	}

	void ProfileAction()
	{
		MenuControl.instance.ShowPane(PaneType.Profile);
	}
	
	void DailyAction()
	{
		MenuControl.instance.ShowPane(PaneType.Daily);
	}
	
	void DealerAction()
	{
		MenuControl.instance.ShowDealerFromMain();
	}
	
	void UpgradesAction()
	{
		MenuControl.instance.ShowPane(PaneType.Upgrades);
	}
	
	void GarageAction()
	{
		MenuControl.instance.ShowPane(PaneType.Garage);
	}
	
	void CustomizeAction()
	{
		MenuControl.instance.ShowPane(PaneType.Customize);
	}
	
	void PlayAction()
	{
		// First-session analytics only: a map click is recorded for the street or ranking tutorial
		// steps, and other steps log nothing.
		if(GameSessionInfo.IsFirst()) {
			switch(TutorialManager.Instance.Step) {
				case TutorialStep.ZoneRace:
				case TutorialStep.ZoneRaceExplained:
					var streetParams = new Dictionary<string, object>();
					streetParams.Add("racemap_click_street", 1);
					Analytics.AddPendingEvent("1st_session_street", streetParams); break;
				case TutorialStep.InfluenceRace:
				case TutorialStep.InfluenceRaceExplained:
					var rankingParams = new Dictionary<string, object>();
					rankingParams.Add("racemap_click_ranking", 1);
					Analytics.AddPendingEvent("1st_session_ranking", rankingParams); break;
			}
		}
		// The map pane opens before the multiplayer connection-state popup is raised.
		MenuControl.instance.ShowPane(PaneType.Map);
		MultiplayerController.ConnectionStatePopup();
	}
	
	void AnimateGlow(int index)
	{
		currentMapGlow = mapGlows[index];
		// Fades the chosen glow's alpha from 0 to 0.5 over half a second on an ease-out curve,
		// writing each step through ChangeCurrentGlowAlpha.
		DOTween.To(ChangeCurrentGlowAlpha, 0, 0.5f, 0.5f).SetEase(Ease.OutQuad);
	}
	
	void ChangeCurrentGlowAlpha(float alpha)
	{
		currentMapGlow.SetSpriteAlpha(alpha);
	}
	
	void CheckSocialPromoStatus()
	{
		// Only ever activates the promotion window; nothing in this pane deactivates it.
		if(SocialMedia.instance.GetSocialPromoStatus()){
			socialPromotionWindow.gameObject.SetActive(true);
		}
	}

	public void  UpdateSocialNotifStatus()
	{
		// Polled every second from OnEnable, so the icon follows the notification center state
		// while the pane is enabled.
		notifIcon.SetActive(SocialMedia.instance.IsNewNotificationCenterNotif());
	}
}
