/*
 * Shows the race map: a scrollable list of tiers, each holding map items per race type, with an
 * info bar for the selected race. The first show builds the tiers from RaceManager's tier data,
 * and later shows refresh them and return to the last tier. ShowTier picks a race through
 * SelectLastRace or SelectFirstRace; SelectRace loads it into the info bar and sets
 * currentChosenRace, which RaceAction then starts. lastChosenType and lastChosenTier are static,
 * so the choice outlives this instance. A tier waiting for its demo is rolled to on show, then the
 * boss greeting and new-mode popups follow.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MapPane : Pane
{
	public MapItem.Type initialChosenType = MapItem.Type.RaceZone;

	public RaceInfoBar raceInfoBar;
	
	RaceTier currentTierData;
	/// <summary>
	/// Tier numbers are 1-based; currentTierIndex is the 0-based index into tiers and the list,
	/// always the tier number minus one.
	/// </summary>
	int currentTierIndex;
	Transform scroll;
	public MapTier[] tiers;
	public GameObject selectionObject;
	public ChosenRaceIndicator chosenRaceIndicator;
	public MapTierList list;
	public MapTierDisplay tierDisplay;
	/// <summary>
	/// The race RaceAction launches; it is set by LoadRaceInfo and by ZoneRankChosen.
	/// </summary>
	public RaceData currentChosenRace;
	
	
	bool initialized;
	
	/// <summary>
	/// Null until a race is started, and cleared when the player scrolls to another tier, which
	/// makes ShowTier fall back to SelectFirstRace.
	/// </summary>
	static MapItem.Type? lastChosenType;
	static int? lastChosenTier;
	/// <summary>
	/// Compared by PlayerSelectedRace to detect a second tap on the same item.
	/// </summary>
	RaceMapItem lastSelectedRaceItem;
	
	/// <summary>
	/// Tier number whose demo is due; set by Setup and cleared by SlowRollFinished.
	/// </summary>
	int? pendingDemoTier;
	
	protected override void WillShow()
	{
		base.WillShow();
		// Setup already shows a tier, so ShowLastTier runs only on later shows, after the tiers
		// are refreshed.
		if(!initialized) {
			tierDisplay.Init();
			Setup();
			initialized = true;
		}
		else {
			Refresh();
			ShowLastTier();
		}
		raceInfoBar.Refresh();
		list.SnapToCurrentElement();
	}

	protected override void ShowFinished()
	{
		base.ShowFinished();
		// PlayNewTierDemo takes a 0-based index, so a pending tier 3 passes 2. Only one of the
		// demo, the low-fuel ad offer or the rating request happens per finished show.
		if(pendingDemoTier.HasValue) {
			PlayNewTierDemo(pendingDemoTier.Value-1);
		}
		else if(PlayerData.Fuel <= 4 && !GameSessionInfo.askedAboutLowFuel && AdManager.IsVideoAdReady()) {
			GameSessionInfo.askedAboutLowFuel = true;
			
			var popup = PopupManager.GetCleanCharPopup();
			popup.SetPic("agent");
			popup.SetLabel("popup_get_fuel");
			popup.SetBody("popup_watch_movie");
			popup.SetButtons(
				new PopupButtonParams(
					PopupButton.Variant.Grey, 
					null, 
					true, 
					"popup_no_thanks" ),
				new PopupButtonParams(
					PopupButton.Variant.Orange, 
					WatchAdFromPopup, 
					true, 
					"popup_ok" )
			);
		}
		else if(Rater.CanAsk() && 
			!PopupManager.HasActivePopups() && GameSessionInfo.IsLastRaceWon()) {
			// The rating request comes only after a won race and while no other popup is open.
			Rater.MarkAsked();
			MenuControl.instance.raterWindow.Show();
		}
	}

	public void Setup()
	{
		RaceTier[] tierData = RaceManager.Instance.GetTierDatas();

		// Each MapTier gets the tier data at the same index, so tiers needs at least as many
		// entries as RaceManager returns.
		for(int i = 0; i < tierData.Length; i++) {
			tiers[i].Init(this);
			tiers[i].CreateItems(tierData[i]);
		}
		
		list.Init();
		// The list starts at its end before a tier is forced as current below.
		list.MoveToEnd();
		
		// A tier still waiting for its demo takes priority over the last tier shown. For example,
		// pending tier 3 shows tier 2 first, and the demo then rolls on to tier 3.
		pendingDemoTier = RaceManager.Instance.GetLowestPendingDemoTier();
		if(pendingDemoTier.HasValue) {
			ShowTier(pendingDemoTier.Value-1);
		}
		else ShowLastTier();
	}
	
	public void ShowLastTier()
	{
		// Without a remembered tier, the current player car's tier is shown.
		ShowTier(lastChosenTier.HasValue ? lastChosenTier.Value : CarManager.Instance.CurrentPlayerCarTier);
	}
	
	// called by the List item
	public void TierChanged(int tier)
	{
		lastChosenType = null;
		ShowTier(tier);
	}
	
	public void ShowTier(int tier)
	{
		lastChosenTier = tier;
		raceInfoBar.currentTier = tier;
		currentTierIndex = tier-1;
		// A locked tier only gets the locked info bar with the boss picture of index tier-1. No
		// race is selected, so currentChosenRace and the selected item keep their previous values.
		if(tier <= RaceManager.Instance.UnlockedTier) {
			currentTierData = RaceManager.Instance.GetTierData(tier);
			
			// select last race type if chosen
			if(lastChosenType.HasValue) SelectLastRace(currentTierData);
			else SelectFirstRace(currentTierData);
			raceInfoBar.SetForUnlocked();
		}
		else {
			raceInfoBar.SetForLocked(tier, RaceManager.Instance.GetBossGroup(tier-1).MainBossMapPicId);
		}
		tierDisplay.SetTier(tier);
		list.ForceCurrentElementIndex(currentTierIndex);
	}
	
	public void ForceSelect(MapItem.Type mapItemType)
	{
		// Selects the current tier's item of the given type without checking whether that race can
		// be run.
		SelectRace(tiers[currentTierIndex].GetRaceItem(mapItemType));
	}
	
	public void SelectLastRace(RaceTier raceTier)
	{
		// A type is reselected only if its group exists and can race; the daily type checks
		// DailyManager instead of the tier. Otherwise, and for any other type, the order of
		// SelectFirstRace applies.
		switch(lastChosenType.Value) {
			case MapItem.Type.RaceInfluence: 
				if(raceTier.influenceRaceGroup != null && raceTier.influenceRaceGroup.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceBoss: 
				if(raceTier.bossRaceGroup != null && raceTier.bossRaceGroup.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceZone: 
				if(raceTier.zoneRaceGroup != null && raceTier.zoneRaceGroup.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceModified: 
				if(raceTier.modifiedGroup != null && raceTier.modifiedGroup.CanRace())  
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceDaily: 
				if(DailyManager.Instance.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceLimited: 
				if(raceTier.limitedRaceGroup != null && raceTier.limitedRaceGroup.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			case MapItem.Type.RaceMaster: 
				if(raceTier.masterRaceGroup != null && raceTier.masterRaceGroup.CanRace()) 
					SelectRace(tiers[currentTierIndex].GetRaceItem(lastChosenType.Value));
				else SelectFirstRace(raceTier); 
				break;
			default: SelectFirstRace(raceTier); break;
		}
	}

	public void SelectFirstRace(RaceTier raceTier)
	{
		// Priority is master (only once more than 5 tiers are unlocked), then boss, influence and
		// daily. Modified and limited follow, each only if its mode is unlocked, and zone comes
		// last with no check. For example, with 3 tiers unlocked and a boss race available, the
		// boss is chosen even if the master group can race.
		if(raceTier.masterRaceGroup != null && raceTier.masterRaceGroup.CanRace() && 
			RaceManager.Instance.UnlockedTier > 5) {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceMaster));
		}
		else if(raceTier.bossRaceGroup != null && raceTier.bossRaceGroup.CanRace()) {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceBoss));
		}
		else if(raceTier.influenceRaceGroup != null && raceTier.influenceRaceGroup.CanRace()) { 
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceInfluence));
		}
		else if(DailyManager.Instance.CanRace()) {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceDaily));
		}
		else if(raceTier.modifiedGroup != null && raceTier.modifiedGroup.CanRace() && 
			RaceManager.Instance.IsModifiedUnlocked()) {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceModified));
		}
		else if(raceTier.limitedRaceGroup != null && raceTier.limitedRaceGroup.CanRace() && 
			RaceManager.Instance.IsLimitedUnlocked() ) {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceLimited));
		}
		else {
			SelectRace(tiers[currentTierIndex].GetRaceItem(MapItem.Type.RaceZone));
		}
	}
	
	public void PlayerSelectedRace(RaceMapItem raceItem)
	{
		// A tap on the item already selected acts as confirmation: daily opens its pane and any
		// other type starts the race. A tap on another item only selects it.
		if(lastSelectedRaceItem == raceItem) {
			if(raceItem.type == MapItem.Type.RaceDaily) 
				MenuControl.instance.ShowPane(PaneType.Daily);
			else RaceAction();
		} 
		else {
			SelectRace(raceItem);
		}
	}
	
	public void SelectRace(RaceMapItem raceItem)
	{
		// Unity's object bool check skips this when nothing was selected before or the previous
		// item was destroyed.
		if(lastSelectedRaceItem && lastSelectedRaceItem != raceItem) 
			lastSelectedRaceItem.ToggleAnim(false);
		
		raceItem.ToggleAnim(true);
		chosenRaceIndicator.SetItem(raceItem.transform);
		if(!raceItem.IsActive())
			raceItem.SetActive(true);
		// LoadRaceInfo reads currentTierData, so ShowTier must have set the tier before any
		// selection.
		LoadRaceInfo(raceItem.type);
		lastSelectedRaceItem = raceItem;
	}

	void LoadRaceInfo(MapItem.Type raceType)
	{
		// Each case loads the info bar from the current tier's group of that type and takes that
		// group's current race; an unmatched type changes neither.
		switch(raceType) {
			case MapItem.Type.RaceInfluence: 
				raceInfoBar.LoadRace<InfluenceRaceData>(currentTierData.influenceRaceGroup); 
				currentChosenRace = currentTierData.influenceRaceGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceBoss: 
				raceInfoBar.LoadRace<BossRaceData>(currentTierData.bossRaceGroup); 
				currentChosenRace = currentTierData.bossRaceGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceZone: 
				raceInfoBar.LoadRace<ZoneRaceData>(currentTierData.zoneRaceGroup); 
				currentChosenRace = currentTierData.zoneRaceGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceModified: 
				raceInfoBar.LoadRace<ModifiedRaceData>(currentTierData.modifiedGroup); 
				currentChosenRace = currentTierData.modifiedGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceDaily: 
				raceInfoBar.LoadRace<DailyRaceData>(currentTierData.dailyRaceGroup); 
				currentChosenRace = currentTierData.dailyRaceGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceLimited: 
				raceInfoBar.LoadRace<LimitedRaceData>(currentTierData.limitedRaceGroup); 
				currentChosenRace = currentTierData.limitedRaceGroup.GetCurrentRace();
				break;
			case MapItem.Type.RaceMaster: 
				raceInfoBar.LoadRace<MasterRaceData>(currentTierData.masterRaceGroup); 
				currentChosenRace = currentTierData.masterRaceGroup.GetCurrentRace();
				break;
			default: break;
		}
	}
	
	public void ZoneRankChosen(ZoneRaceData.Rank rank)
	{
		ZoneRaceGroup group = currentTierData.zoneRaceGroup;
		group.SetRank(rank);
		// The group's current race depends on its rank, so it is read again after SetRank for
		// RaceAction to use.
		currentChosenRace = group.GetCurrentRace();
		raceInfoBar.Refresh();
	}
	
	public override void Refresh()
	{
		base.Refresh();
		raceInfoBar.Refresh();
		foreach(var tier in tiers) {
			tier.Refresh();
		}
		SetupDailyRefresh();	// called again from everywhere map is refreshed, re-calcs when to refresh daily after race
	}

	void SetupDailyRefresh()
	{
		int seconds = DailyManager.Instance.CooldownSeconds;
		// Schedules a Refresh for when the daily cooldown ends, replacing any earlier one. Refresh
		// calls this again, so a 90-second cooldown gives one Refresh 90 seconds later, and the
		// schedule is cancelled once the cooldown reads 0 or less.
		if(seconds <= 0) MonoBehExtensions.CancelInvoke(this, Refresh);
		else MonoBehExtensions.Reinvoke(this, Refresh, seconds);
	}
	
	public void PlayNewTierDemo(int tier)
	{
		// Input stays blocked until SlowRollFinished turns it back on.
		MenuControl.InputSuppressed = true;
		list.SlowRoll(tier, 5);
	}

	public void SlowRollFinished()
	{
		MenuControl.InputSuppressed = false;
		// The demoed tier is taken from currentTierIndex, so the roll must leave the current tier
		// on it. The greeting text key is built from that tier number, so tier 3 gives
		// "tier3_boss_hello".
		RaceManager.Instance.ShownDemoForTier(currentTierIndex+1);
		pendingDemoTier = null;
		
		var popup = PopupManager.GetCleanCharPopup();
		popup.SetPic(RaceManager.Instance.GetBossGroup(currentTierIndex).MainBossMapPicId);
		popup.SetLabel("popup_boss_hello_label");
		popup.SetBody("tier" + (currentTierIndex+1) + "_boss_hello");
		
		// The OK button chains into InformAboutNewModes.
		popup.SetButtons(
			new PopupButtonParams(
				PopupButton.Variant.Orange, 
				InformAboutNewModes, 
				true, 
				"popup_ok" )
		);
	}
	
	void InformAboutNewModes()
	{
		CharacterPopup popup = null;
		// Reaching tier 2 announces limited races and tier 3 modified races; other tiers show
		// nothing.
		switch(currentTierIndex + 1) {
			case 3: 
				popup = PopupManager.GetCleanCharPopup();
				popup.SetPic("agent");
				popup.SetLabel("popup_boss_hello_label");
				popup.SetBody("popup_unlocked_modified");
				popup.SetButtons(
					new PopupButtonParams(
						PopupButton.Variant.Orange, 
						null, 
						true, 
						"popup_ok" ));
				break;
			case 2: 
				popup = PopupManager.GetCleanCharPopup();
				popup.SetPic("agent");
				popup.SetLabel("popup_boss_hello_label");
				popup.SetBody("popup_unlocked_limited");
				popup.SetButtons(
					new PopupButtonParams(
						PopupButton.Variant.Orange, 
						null, 
						true, 
						"popup_ok" ));
				break;
		}
	}
	
	void WatchAdFromPopup()
	{
		// Offline, the no-network popup is shown. Online without a ready ad, the
		// WaitForAdFromPopup coroutine is started by name.
		if(Connectivity.Instance.IsConnected()) {
			if(AdManager.IsVideoAdReady()) {
				AdManager.Instance.TryShowRewardedVideo();
			}
			else StartCoroutine("WaitForAdFromPopup");
		}
		else {
			PopupManager.CreateNoNetPopup();
		}
	}
	
	public void RaceAction()
	{
		// Daily races are never launched from here; they go through the daily pane.
		if(lastSelectedRaceItem.type == MapItem.Type.RaceDaily) {
			MenuControl.instance.ShowPane(PaneType.Daily);
			return;
		}
		// Remembering the type makes later ShowTier calls reselect it through SelectLastRace.
		lastChosenType = lastSelectedRaceItem.type;
		// Multiplayer is tried first. The single-player race starts when multiplayer is
		// unavailable or GoRaceMultiplayer returns false.
		if (!MultiplayerController.CanUseMultiplayer() || !MultiplayerController.GoRaceMultiplayer(currentChosenRace)) {
			MenuControl.instance.GoRace(currentChosenRace);
		}
		// First-session analytics for the street, ranking and boss tutorial steps are recorded
		// after the race has been started.
		if(GameSessionInfo.IsFirst()) {
			switch(TutorialManager.Instance.Step) {
			case TutorialStep.ZoneRace:
			case TutorialStep.ZoneRaceExplained:
				var streetParams = new Dictionary<string, object>();
				streetParams.Add("gorace_street", 1);
				Analytics.AddPendingEvent("1st_session_street", streetParams); break;
			case TutorialStep.InfluenceRace:
			case TutorialStep.InfluenceRaceExplained:
				var rankingParams = new Dictionary<string, object>();
				rankingParams.Add("gorace_ranking", 1);
				Analytics.AddPendingEvent("1st_session_ranking", rankingParams); break;
			case TutorialStep.BossRace:
			case TutorialStep.BossRaceExplained:
				var bossParams = new Dictionary<string, object>();
				bossParams.Add("gorace_boss", 1);
				Analytics.AddPendingEvent("1st_session_boss", bossParams); break;
			}
		}
	}

	void OnEnable()
	{
		// Refreshes the map after Google Play Services sign-in succeeds; the handler is removed
		// again in OnDisable.
		Prime31.GooglePlayServicesEventListener.authenticationSucceeded += PlayerAuthenticatedAnd;
	}

	void OnDisable()
	{
		Prime31.GooglePlayServicesEventListener.authenticationSucceeded -= PlayerAuthenticatedAnd;
	}
	
	void PlayerAuthenticatedAnd(string param)
	{
		Refresh();
	}
}
