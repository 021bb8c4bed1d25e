/*
 * Runs the game's multiplayer mode, in which races use opponents and tuned times taken from Google
 * Play Games leaderboards. At startup a remote flag decides whether it is enabled. If it is, event
 * handlers are wired, per-tier target-time tables are built and leaderboard scores are fetched one
 * board at a time. Shared static state (isDataLoading, currentLoadingLeaderboardId,
 * pendingLeaderboards) keeps a single request in flight and tells the result callbacks which board
 * they belong to. GoRaceMultiplayer sends each race variant to a method that picks an opponent and
 * a reference time. CreateMultiplayerRace then tunes the opponent's engine to that time and starts
 * the race, while connectivity events drive the popups and the return to multiplayer.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using System.Collections;
using System;
using LitJson;

/// <summary>
/// Singleton component created by Init on the persistent anchor; most of its state is static, and
/// the instance methods reach the shared fields through it.
/// </summary>
public class MultiplayerController : MonoBehaviour {
	public static MultiplayerController instance;
	/// <summary>
	/// Read once when the class loads, so it holds the value saved by the last status check until
	/// GetMultiplayerServerStatus overwrites it in this session.
	/// </summary>
	private static bool multiplayerEnabled = PlayerPrefs.GetInt("multiplayer_enabled", 0) == 1;

	private static string logTag = "[AMP] ";
	public static GPGScore playerScore;
    public static bool lostConnectionInThisSession;
	/// <summary>
	/// Latest state reported by Connectivity; false until the first networkStateChange event
	/// arrives.
	/// </summary>
	private static bool connectionState = false;

	public static string debugMpOpponentName = "MpPlayer";
	public static string debugMpOpponentAvatarUrl = string.Empty;
	public static LeaderboardID currentLoadingLeaderboardId;
	/// <summary>
	/// True while one leaderboard request is outstanding; GetPlayerScore queues any other board
	/// until UpdatePendingLeaderboardsList clears it.
	/// </summary>
	private static bool isDataLoading;
	/// <summary>
	/// Created only in ContinueLoad, so it stays null when multiplayer is disabled;
	/// UpdatePendingLeaderboardsList returns early in that case.
	/// </summary>
	private static List<LeaderboardID> pendingLeaderboards;
	/// <summary>
	/// Set for the length of a forced reload batch; while true, GetAllDataForTier ignores new
	/// calls, and it is cleared once the queue empties.
	/// </summary>
	private static bool isForcingReload = false;

	static int loadScoresIterations = 0;
	/// <summary>
	/// Values above 5 are stored as 5 and all others unchanged, e.g. setting 7 stores 5. The value
	/// is sent as the count for top and centered score requests, and zero forces basePos to 0 in
	/// InitLoadedScores.
	/// </summary>
	public static int LoadScoresIterations {
		get { 
			return loadScoresIterations;
		}
		set {
			if (value > 5) {
				loadScoresIterations = 5;
			}
			else {
				loadScoresIterations = value;
			}
		}
	}

	/// <summary>
	/// Number of half-mile boards loaded so far; used both as the startPos index and, minus one, as
	/// the index into the map pane tiers.
	/// </summary>
	public static int loadedLeaderboards;
	public Opponent currentOpponent;
	public Opponent currentPlayerAsOpp;
    public static Opponent nextUsedOpponent;
    /// <summary>
    /// Positions already drawn in the current round of ten by GetRandomRankingPosition.
    /// </summary>
    List<int> rankingRacePos = null;
	public Texture2D playerAvatarTex;
	public Texture2D opponentAvatarTex;
	/// <summary>
	/// Base leaderboard position per tier, indexed by the 1-based tier number; sized TierCount + 1
	/// in ContinueLoad, so slot 0 goes unused.
	/// </summary>
	public static int[] startPos;

	public static bool RaceWasRestarted {
		get { 
			return _raceWasRestarted;
		}
		set { 
			_raceWasRestarted = value;
		}
	}
	
	public static bool DeclinedMultiplayer {
		get { 
			return _declinedMultiplayer;
		}
		set { 
			_declinedMultiplayer = value;
		}
	}
	
	public static bool IsInMultiplayerRace {
		get {
			return _isInMultiplayerRace;
		}
		set { 
			_isInMultiplayerRace = value;
		}
	} 
	private static bool _raceWasRestarted;
	private static bool _declinedMultiplayer;
	private static bool _isInMultiplayerRace;

	/// <summary>
	/// Must run before anything touches instance: it spawns the component, stores it, then starts
	/// the status check and the load in sequence.
	/// </summary>
	public static void Init() {
		MultiplayerController contr = CreationHelper.SpawnScriptInstance<MultiplayerController>(PersistentAnchor.Get());
		contr.name = "Multiplayer";
		instance = contr;

		MonoBehExtensions.StartCoroutine(instance, instance.InitInternalCor);
	}

	/// <summary>
	/// The status fetch finishes before ContinueLoad so that multiplayerEnabled holds the server's
	/// current answer when ContinueLoad reads it.
	/// </summary>
	IEnumerator InitInternalCor()
	{
		yield return MonoBehExtensions.StartCoroutine(this, GetMultiplayerServerStatus);
		yield return MonoBehExtensions.StartCoroutine(this, ContinueLoad);
	}

    /// <summary>
    /// Downloads a JSON object and reads its multiplayer_enabled key: "true" stores 1, any other
    /// value stores 0, and both are saved to PlayerPrefs. When the request errors or the key is
    /// absent, the flag and prefs keep their values.
    /// </summary>
    System.Collections.IEnumerator GetMultiplayerServerStatus()
    {
		string url = "https://content.example/racer/balance/and/config/MultiplayerJson.txt";
        WWW www = new WWW(url);

		// Counts frame time so the wait stops after about five seconds if the download has not
		// finished.
		float timer = 0;
		float timeOut = 5.0f;
		bool failed = false;
		
		while (!www.isDone)
		{
			if (timer > timeOut)
			{
				failed = true;
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		
		if (failed && www.error != null)
		{
			www.Dispose();
		}

		yield return www;

		string mpKey = "multiplayer_enabled";

        if (www.error != null) {
        }
        else
        {
            // Expects a flat JSON object whose values are all strings.
            Dictionary<string, string> parameters = JsonMapper.ToObject<Dictionary<string, string>>(www.text);
			if (parameters.ContainsKey(mpKey))
			{
				if (parameters[mpKey].Equals("true")) {
					PlayerPrefs.SetInt(mpKey, 1);
					multiplayerEnabled = true;
				}
				else {
					PlayerPrefs.SetInt(mpKey, 0);
					multiplayerEnabled = false;
				}
				PlayerPrefs.Save();
			}
        }
    }

	/// <summary>
	/// Handlers are subscribed before any request goes out so their results are caught.
	/// pendingLeaderboards must exist before GetAllDataForTier, because GetPlayerScore adds to it.
	/// </summary>
	IEnumerator ContinueLoad() {
        if (multiplayerEnabled)
        {
            GooglePlayServicesEventListener.loadScoresSucceeded += instance.ScoresLoaded;
            GooglePlayServicesEventListener.loadCurrentPlayerLeaderboardScoreSucceeded += 
				instance.PlayerScoreLoaded;
            GooglePlayServicesEventListener.loadCurrentPlayerLeaderboardScoreFailed += 
				instance.PlayerScoreLoadFailed;

            GooglePlayServicesEventListener.authenticationSucceeded += 
				PlayerAuthenticatedAnd;
            Connectivity.networkStateChange += ConnectionState;

            // One extra slot so that tier numbers 1..TierCount index the array directly.
            startPos = new int[RaceManager.Instance.TierCount + 1];

            instance.InitTimeSource();
			MultiplayerPlayerData.Init();
			pendingLeaderboards = new List<LeaderboardID>();

			GetAllDataForTier();
			MultiplayerDataRefresher.Init();
			MultiplayerDataRefresher.instance.StartRefreshCheck();
			MultiplayerDataRefresher.instance.RankingRefresh();
		}
		yield return null;
	}

	/// <summary>
	/// Prefers the avatar URI through the Play Games image loader; its handler is added just before
	/// the request and removes itself. Otherwise it downloads the avatar URL, and it does nothing
	/// when the player is not authenticated.
	/// </summary>
	void GetPlayerAvatar() {
		if (!GameServices.IsPlayerAuthenticated())
			return;

		GPGPlayerInfo pl = PlayGameServices.getLocalPlayerInfo();
		if (pl != null) {
			if (!string.IsNullOrEmpty(pl.avatarUri)) {
				GooglePlayServicesEventListener.profileImageLoadedAtPath += ProfileImageLoaded;
				PlayGameServices.loadProfileImageForUri(pl.avatarUri);
			}
			else if (!string.IsNullOrEmpty(pl.avatarUrl))
				StartCoroutine(LoadMultiplayerAvatar(pl.avatarUrl));
		}
	}

	/// <summary>
	/// Returns null when the file is missing; otherwise LoadImage replaces the 2x2 placeholder size
	/// with the image's real size.
	/// </summary>
	public static Texture2D LoadPNG(string filePath) {
		
		Texture2D tex = null;
		if (System.IO.File.Exists(filePath)) {
			byte[] fileData = System.IO.File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
		}
		return tex;
	}

	void ProfileImageLoaded(string path) {
		
		// Unsubscribes first so each subscription handles exactly one image.
		GooglePlayServicesEventListener.profileImageLoadedAtPath -= ProfileImageLoaded;
		Texture2D tex = LoadPNG(path);
		
		instance.playerAvatarTex = tex;
	}

	IEnumerator LoadMultiplayerAvatar(string avatarUrl) {
		WWW www = new WWW(avatarUrl);
		yield return www;
		
		// On error playerAvatarTex keeps its previous value.
		if (www.error != null) {
		}
		else {
			instance.playerAvatarTex = www.texture;
		}
		www.Dispose();
	}

    /// <summary>
    /// Acts once per reported change, gated by showConnectionPopup. A popup appears only in the
    /// menu, after the tutorial and with no other popup open. Loss shows the no-internet popup once
    /// per session; a return offers multiplayer again unless the player declined.
    /// </summary>
    public static void ConnectionStatePopup() {
        if (!showConnectionPopup) {
            return;
        }
        bool newConnectionState = connectionState;

        if ((!PopupManager.HasActivePopups()) &&
                    (TutorialManager.Instance.IsDone()) &&
                    (IsInMenu())) {
            if (!newConnectionState && !lostConnectionInThisSession) {
                lostConnectionInThisSession = true;
                Popup popup = PopupManager.GetCleanPopup();
                popup.Init(null);
                popup.HideLabel();
                popup.SetBody("fork_no_internet");
                popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, RefreshMapPane, true, "popup_ok"));

            }
            else if (newConnectionState && !DeclinedMultiplayer) {
                Popup popup = PopupManager.GetCleanPopup();
                popup.Init(DontSwitchBackToMultiplayer);
                popup.HideLabel();
                popup.SetBody("fork_internet_back");
                popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, DontSwitchBackToMultiplayer, true, "popup_no"), new PopupButtonParams(PopupButton.Variant.Green, SwitchBackToMultiplayer, true, "popup_yes"));
            }
        }
        // Cleared even when the conditions above blocked the popup, so that change is not shown
        // later.
        showConnectionPopup = false;

        //Reset loading data if connection is lost.
        if (!newConnectionState)
        {
            // Only the in-flight flag is reset; pendingLeaderboards and
            // currentLoadingLeaderboardId keep their contents.
            isDataLoading = false;
        }
    }

    static bool showConnectionPopup = false;

    /// <summary>
    /// Records the state and marks a popup as pending; it shows at once in the menu, otherwise only
    /// on a later ConnectionStatePopup call.
    /// </summary>
    static void ConnectionState(bool state) {
        connectionState = state;
        showConnectionPopup = true;

        if (IsInMenu()) {
            ConnectionStatePopup();
        }
    }
		
	/// <summary>
	/// Once set, neither the reconnect popup nor OnApplicationPause offers multiplayer again.
	/// </summary>
	static void DontSwitchBackToMultiplayer() {
		DeclinedMultiplayer = true;
	}

	/// <summary>
	/// Works only when connected and in the menu. Clearing lostConnectionInThisSession lets
	/// CanUseMultiplayer return true again, and authentication runs first when needed, with
	/// PlayerAuthenticatedAnd continuing after success.
	/// </summary>
	static void SwitchBackToMultiplayer() {
		if (Connectivity.Instance.IsConnected() &&
            IsInMenu()) {
			
            lostConnectionInThisSession = false;
			if (GameServices.IsPlayerAuthenticated() == false) {
				GooglePlayServicesEventListener.authenticationSucceeded += 
                    PlayerAuthenticatedAnd;
				GameServices.AuthenticatePlayer();
			}
			else {
				ContinueSwitchToMultiplayer();
			}
		}
	}
	
	/// <summary>
	/// Fetches the avatar, requests any boards not yet saved, then refreshes the map tiers.
	/// </summary>
	static void ContinueSwitchToMultiplayer() {
		instance.GetPlayerAvatar();
		GetAllDataForTier();

		RefreshMapPane();
    }

	/// <summary>
	/// Any exception is swallowed, for example when the menu or its map pane does not exist yet.
	/// </summary>
	static void RefreshMapPane() {
		try
		{
			foreach (MapTier tier in MenuControl.instance.mapPane.tiers) {
				tier.RefreshMultiplayerStatus();
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Removes one subscription per success, so each authentication triggers one switch.
	/// </summary>
	static void PlayerAuthenticatedAnd(string param) {
		GooglePlayServicesEventListener.authenticationSucceeded -= PlayerAuthenticatedAnd;
		ContinueSwitchToMultiplayer();
	}

	/// <summary>
	/// Holds a tier's target times, one MultiplayerRaceTime per mode at the index equal to its
	/// RaceMode value. The tier field is 1-based, while Setup receives the 0-based index into
	/// GameData.raceTiers; TimeSource(0) stores tier 1 and reads raceTiers[0].
	/// </summary>
	[Serializable]
	public class TimeSource {
		
		public MultiplayerRaceTime[] raceTimes;
		public int tier;
		
		public TimeSource(int tier) {
			this.tier = tier + 1;
			raceTimes = new MultiplayerRaceTime[5];
			Setup(MultiplayerRaceTime.RaceMode.RankingRace, tier, 0);
			Setup(MultiplayerRaceTime.RaceMode.StreetRace, tier, 1);
			Setup(MultiplayerRaceTime.RaceMode.LimitedRace, tier, 2);
			Setup(MultiplayerRaceTime.RaceMode.SponsorRace, tier, 3);
			Setup(MultiplayerRaceTime.RaceMode.MasterRace, tier, 4);
		}
		
		public void Setup(MultiplayerRaceTime.RaceMode raceMode, int tier, int propindex) {
			raceTimes[propindex] = new MultiplayerRaceTime(raceMode, GameData.instance.raceTiers[tier]);
		}
		
		[Serializable]
		public class MultiplayerRaceTime {
			
			public int[] targetTimes;

			public int[] targetTimesModMinus;
			public int[] targetTimesModPlus;

			public RaceMode raceMode;
			
			public MultiplayerRaceTime(RaceMode raceMode, RaceTier raceTier) {
				this.raceMode = raceMode;
				SetTargetTimes(raceMode, raceTier);
			}
			
			/// <summary>
			/// Array order follows the group's races array. Index 2 reads modifiedGroup, and index
			/// 3 reads limitedRaceGroup.
			/// </summary>
			private void SetTargetTimes(RaceMode raceMode, RaceTier raceTier) {
				int index = 0;
				switch (raceMode) {
					case RaceMode.RankingRace:
						targetTimes = new int[raceTier.influenceRaceGroup.races.Length];
						
						foreach (InfluenceRaceData race in raceTier.influenceRaceGroup.races) {
							targetTimes[index] = race.targetTime;
							index++;
						}
						
						break;
					case RaceMode.StreetRace:
						targetTimes = new int[raceTier.zoneRaceGroup.races.Length];
						targetTimesModMinus = new int[raceTier.zoneRaceGroup.races.Length];
						targetTimesModPlus = new int[raceTier.zoneRaceGroup.races.Length];

						foreach (ZoneRaceData race in raceTier.zoneRaceGroup.races) {
							targetTimes[index] = race.targetTime;
							targetTimesModMinus[index] = race.targetTimeModMinus;
							targetTimesModPlus[index] = race.targetTimeModPlus;
							index++;
						}
						
						break;
					case RaceMode.LimitedRace:
						targetTimes = new int[raceTier.modifiedGroup.races.Length];
						
						foreach (ModifiedRaceData race in raceTier.modifiedGroup.races) {
							targetTimes[index] = race.targetTime;
							index++;
						}
						
						break;
					case RaceMode.SponsorRace:
						targetTimes = new int[raceTier.limitedRaceGroup.races.Length];
						
						foreach (LimitedRaceData race in raceTier.limitedRaceGroup.races) {
							targetTimes[index] = race.targetTime;
							index++;
						}
						
						break;
					case RaceMode.MasterRace:
						targetTimes = new int[raceTier.masterRaceGroup.races.Length];
						
						foreach (MasterRaceData race in raceTier.masterRaceGroup.races) {
							targetTimes[index] = race.targetTime;
							index++;
						}
						
						break;
					default:
						break;
				}
			}
			
			public enum RaceMode {
				RankingRace = 0,
				StreetRace = 1,
				LimitedRace = 2,
				SponsorRace = 3,
				MasterRace = 4,
			}
		}
	}

	/// <summary>
	/// Indexed by tier - 1; filled by InitTimeSource.
	/// </summary>
	public TimeSource[] timeSource;
	public static string lastKnownPlayerAvatarUrl;

	enum PageDirection
	{
		NEXT = 0,
		PREV,
		[Obsolete]
		NONE = -1
	}

	/// <summary>
	/// Ignored while a forced batch runs or when offline. It requests both boards for tier 1 and
	/// for each unlocked tier up to 5; with ClampedUnlockedTier 3 that is six requests, of which
	/// the first is sent and the rest are queued. A forced reload also raises LoadScoresIterations
	/// unless lockDataIncrease is set.
	/// </summary>
	public static void GetAllDataForTier(bool forceReload = false, bool lockDataIncrease = false) {
		if (isForcingReload || !Connectivity.Instance.IsConnected())
			return;
		isForcingReload = forceReload;
		if (forceReload && !lockDataIncrease) {
			LoadScoresIterations++;
		}
		int tier = RaceManager.Instance.ClampedUnlockedTier;
		GetPlayerScore(LeaderboardID.Tier_1_BestTimeQuarterMile, forceReload);
		GetPlayerScore(LeaderboardID.Tier_1_BestTimeHalfMile, forceReload);
		if (tier >= 2) {
			GetPlayerScore(LeaderboardID.Tier_2_BestTimeQuarterMile, forceReload);
			GetPlayerScore(LeaderboardID.Tier_2_BestTimeHalfMile, forceReload);
		}
		if (tier >= 3) {
			GetPlayerScore(LeaderboardID.Tier_3_BestTimeQuarterMile, forceReload);
			GetPlayerScore(LeaderboardID.Tier_3_BestTimeHalfMile, forceReload);
		}
		if (tier >= 4) {
			GetPlayerScore(LeaderboardID.Tier_4_BestTimeQuarterMile, forceReload);
			GetPlayerScore(LeaderboardID.Tier_4_BestTimeHalfMile, forceReload);
		}
		if (tier >= 5) {
			GetPlayerScore(LeaderboardID.Tier_5_BestTimeQuarterMile, forceReload);
			GetPlayerScore(LeaderboardID.Tier_5_BestTimeHalfMile, forceReload);
		} 

	}

	/// <summary>
	/// Skips boards already saved unless forced. Only one request is sent at a time, and others
	/// join the queue without duplicates. The callbacks find the board through
	/// currentLoadingLeaderboardId, so it must be set before the native call.
	/// </summary>
	static void GetPlayerScore(LeaderboardID leaderboardId, bool forceReload = false) {
		if (MultiplayerPlayerData.HasSavedData(leaderboardId) && !forceReload) {
			return;
		}

		if (isDataLoading) {
			if (!pendingLeaderboards.Contains(leaderboardId)) {
				pendingLeaderboards.Add(leaderboardId);
			}
			return;
		}
		else {
			isDataLoading = true;
		}
		currentLoadingLeaderboardId = leaderboardId;

		MultiplayerAndroid.GetPlayerScore(GameServices.leaderboardIDMap[leaderboardId]);
	}

	/// <summary>
	/// Second step of the load chain: the player's own score is stored, and its centered page then
	/// arrives in ScoresLoaded.
	/// </summary>
	void PlayerScoreLoaded(GPGScore loadedPlayerScore) {
		playerScore = loadedPlayerScore;
		MultiplayerPlayerData.AddCurrentPlayerData(currentLoadingLeaderboardId, playerScore);
		// Centered request fetches screen with current player in the middle
		GetCenteredScores(GameServices.leaderboardIDMap[currentLoadingLeaderboardId]);
	}

	/// <summary>
	/// For these two statuses it falls back to the top scores so the board still loads; any other
	/// error moves on to the next queued board.
	/// </summary>
	void PlayerScoreLoadFailed(string leaderboardId, string error) {
		if (error.Equals("STATUS_NETWORK_ERROR_NO_DATA") ||
			error.Equals("STATUS_OK")) {
			GetTopScores(leaderboardId);
		}
		else{
			UpdatePendingLeaderboardsList();
		}
	}

	void ScoresLoaded(List<GPGScore> scores) {
		InitLoadedScores(scores);
	}

	/// <summary>
	/// Puts scores in ascending rank order, removes the local player, picks a base position and
	/// stores the list unless it came from cache. Half-mile boards also record startPos and re-roll
	/// ranking opponents, and the queue then advances.
	/// </summary>
	public void InitLoadedScores(List<GPGScore> scores, bool isFromCache = false) {
        int raceNo = 1;
		// A first entry ranked below the last means the list is descending. For example, ranks
		// 7,6,5 become 5,6,7.
		if (scores.Count > 0 && scores[0].rank > scores[scores.Count - 1].rank) {
			scores.Reverse();
		}
		foreach (GPGScore score in scores) {
            raceNo++;
		}

		//center scores
		int playerIndex = 0;

		if (playerScore != null) {
			// FindIndex returns -1 when the player is not found.
			playerIndex = scores.FindIndex(x => x.playerId == playerScore.playerId);
			if (playerIndex >= 0)
				scores.RemoveAt(playerIndex);
		}

		// With 11 scores and the player at index 4, 10 remain and basePos is 5 + 4 = 9. At index 7
		// it would be 12, which is out of range and becomes 0. A player not found gives -1, so 10
		// scores yield 4, and with no playerScore it is simply Count / 2.
		int basePos = scores.Count / 2 + playerIndex;
		if (basePos >= scores.Count || LoadScoresIterations == 0) {
			basePos = 0;
		}

		if (!isFromCache) {
			MultiplayerPlayerData.AddData(currentLoadingLeaderboardId, scores);
		}
		
		// The n-th half-mile board loaded counts as tier n; GetAllDataForTier requests tiers in
		// ascending order, and the queue is served from its front.
		if (currentLoadingLeaderboardId.ToString().Contains("Half"))
        {
			loadedLeaderboards++;
			startPos[loadedLeaderboards] = basePos;
            SetRankingOpponents();
		}

        // Must follow every use of currentLoadingLeaderboardId above, since this call resets it to
        // empty_id.
        UpdatePendingLeaderboardsList();

		//update matching map items
		if (!isFromCache && IsInMenu() && loadedLeaderboards > 0)
		{
			// Map tiers are 0-based while loadedLeaderboards counts from 1.
			RaceMapItem[] raceItems = MenuControl.instance.mapPane.tiers[loadedLeaderboards - 1].itemsAnchor.GetComponentsInChildren<RaceMapItem>();
			foreach (RaceMapItem item in raceItems)
			{
				item.CheckMultiplayerLoadStatus(loadedLeaderboards);
			}
		}


	}

	/// <summary>
	/// Menu state is judged only by the loaded scene's name.
	/// </summary>
	static bool IsInMenu() {
		return Application.loadedLevelName.Equals("Menu");
	}

	/// <summary>
	/// Frees the loading slot and starts the front queued board with the same force flag. That
	/// board stays in the list until its own completion removes it. An empty queue ends the forced
	/// batch.
	/// </summary>
	void UpdatePendingLeaderboardsList() {
		if (pendingLeaderboards == null)
			return;
		//remove currently loaded data from pending list
		if (pendingLeaderboards.Contains(currentLoadingLeaderboardId)) {
			pendingLeaderboards.Remove(currentLoadingLeaderboardId);
		}
		//if there are pendingleadeboards queued, get one
		isDataLoading = false;
		currentLoadingLeaderboardId = LeaderboardID.empty_id;
		if (pendingLeaderboards.Count > 0) {
			GetPlayerScore(pendingLeaderboards[0], isForcingReload);
		}
		else {
			isForcingReload = false;
		}

	}

	void GetTopScores(string leaderboardId) {
		MultiplayerAndroid.GetTopScores(leaderboardId, LoadScoresIterations);
	}

	void GetCenteredScores(string leaderboardId) {
		MultiplayerAndroid.GetCenteredScores(leaderboardId, LoadScoresIterations);
	}

	void GetMoreScores() {
		MultiplayerAndroid.GetMoreScores(0);
	}

	/// <summary>
	/// Builds one TimeSource per tier; slot i serves tier i + 1.
	/// </summary>
	void InitTimeSource() {
		int tierCount = RaceManager.Instance.TierCount;
		timeSource = new TimeSource[tierCount];
		for (int i = 0; i < tierCount; i++) {
			timeSource[i] = new TimeSource(i);
		}
	}

	/// <summary>
	/// Copies the chosen player's name and avatar onto the race's AI opponent, keeping the AI's own
	/// when multiOp is null. A throwaway GameSimulator finds the engine multiplier that makes the
	/// opponent's car reach refTime and is destroyed right after.
	/// </summary>
	static void CreateMultiplayerRace(int tier, int refTime, Opponent multiOp, RaceData raceData, bool isHalfMile) {
        nextUsedOpponent = multiOp;
		
		Opponent opponent = raceData.opponent;
		
		if (multiOp != null) {
			opponent.name = multiOp.name;
			opponent.multiplayerAvatarUrl = multiOp.multiplayerAvatarUrl;
		}

		GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(opponent.carParams, 0.25f);
		float mult = sim.FindBestEngineMult(refTime);
		Destroy(sim.gameObject);
		
		opponent.baseEngineMultiplier = mult;
		
		debugMpOpponentName = opponent.name;
		if (!string.IsNullOrEmpty(opponent.multiplayerAvatarUrl))
			debugMpOpponentAvatarUrl = opponent.multiplayerAvatarUrl;
		else debugMpOpponentAvatarUrl = string.Empty;
		instance.currentOpponent = opponent;
		// The local player is also shown as an opponent, built from their saved position on this
		// tier's board.
		instance.currentPlayerAsOpp = MultiplayerPlayerData.OpponentCurrentPlayerFromScorePosition(GetLeaderboardIdForTier(tier, isHalfMile));
		
		raceData.opponent.carParams.decalId = "random";
		raceData.opponent.carParams.colorId = -1;
		instance.opponentAvatarTex = null;
		
		// While this stays true, CanUseMultiplayer returns true regardless of connection or
		// authentication.
		IsInMultiplayerRace = true;
		MenuControl.instance.GoRace(raceData);
	}

	/// <summary>
	/// Uses the ranking-mode time at the group's current step, and the opponent SetRankingOpponents
	/// stored for that tier and step. In the editor no opponent is looked up, so the AI name stays.
	/// </summary>
	void InfluenceGoRace(RaceData raceData) {
		int tier = raceData.Tier;
		bool isHalfMileRace = false;

		InfluenceRaceGroup influenceRaceGroup = RaceManager.Instance.GetTierData(tier).influenceRaceGroup;
		int raceOrderInRaceGroup = influenceRaceGroup.CurrentStep;
		
		int refTime = timeSource[tier-1].raceTimes[0].targetTimes[raceOrderInRaceGroup];
		Opponent multiOp = null;
		if (!Application.isEditor)
		{
			multiOp = MultiplayerPlayerData.rankingOpponents[tier, raceOrderInRaceGroup];
		}

		CreateMultiplayerRace(tier, refTime, multiOp, raceData, isHalfMileRace);
	}

	/// <summary>
	/// Position is the tier's base plus a random 0..9. Rookie uses the quarter-mile board and slot
	/// 0, Amateur switches to the half-mile board and slot 1, and Pro uses slot 2. Then a random
	/// offset is added: targetTime 12000, ModMinus 300 and ModPlus 500 give Random.Range(-300,
	/// 500), so 11700..12499 since the integer upper bound is excluded.
	/// </summary>
	void StreetGoRace(RaceData raceData) {
		int tier = raceData.Tier;
		bool isHalfMileRace = false;

		int opponentPosition = startPos[tier] + GetRandomNumber();

		int refTime = 0;

		Opponent multiOp = null;
		if (!Application.isEditor)
		{
			multiOp = MultiplayerPlayerData.OpponentFromScorePosition(opponentPosition, GetLeaderboardIdForTier(tier, isHalfMileRace));
		}

		int minusMod = -1 * timeSource[tier-1].raceTimes[1].targetTimesModMinus[0];
		int plusMod = timeSource[tier-1].raceTimes[1].targetTimesModPlus[0];

        switch (RaceManager.Instance.GetTierData(tier).zoneRaceGroup.Rank)
		{
		case ZoneRaceData.Rank.Rookie:
        	refTime = timeSource[tier-1].raceTimes[1].targetTimes[0];
			break;
		case ZoneRaceData.Rank.Amateur:
			if (!Application.isEditor)
			{
				isHalfMileRace = true;
				multiOp = MultiplayerPlayerData.OpponentFromScorePosition(opponentPosition, GetLeaderboardIdForTier(tier, isHalfMileRace));
			}
        	refTime = timeSource[tier-1].raceTimes[1].targetTimes[1];
            minusMod = -1 * timeSource[tier-1].raceTimes[1].targetTimesModMinus[1];
            plusMod = timeSource[tier-1].raceTimes[1].targetTimesModPlus[1];
			break;
		case ZoneRaceData.Rank.Pro:
        	refTime = timeSource[tier-1].raceTimes[1].targetTimes[2];
            minusMod = -1 * timeSource[tier-1].raceTimes[1].targetTimesModMinus[2];
            plusMod = timeSource[tier-1].raceTimes[1].targetTimesModPlus[2];
			break;
		default:
			break;
		}
			
        int randTargetTimeMod = UnityEngine.Random.Range(minusMod, plusMod);
        refTime += randTargetTimeMod;
		
		CreateMultiplayerRace(tier, refTime, multiOp, raceData, isHalfMileRace);
	}

	/// <summary>
	/// Returns a value in 0..interval-1 that is not in targetList. A null or full list is replaced
	/// by an empty one first, so the loop always finds a free value; with the default null argument
	/// each call starts fresh.
	/// </summary>
	int GetRandomNumber(int interval = 10, List<int> targetList = null) {

		if (targetList == null || targetList.Count >= interval) {
			targetList = new List<int>();
		}
		
		int rand;
		do {
			rand = UnityEngine.Random.Range(0, interval);
		}
		while (targetList.Count >= interval || targetList.Contains(rand));
		
        targetList.Add(rand);

        return rand;
    }

	/// <summary>
	/// Starts from base + current step and picks a random position up to, but excluding, the
	/// group's MaxStep. The reference time comes from the ranking-mode table at the same step.
	/// </summary>
	void LimitedGoRace(RaceData raceData) {
		int tier = raceData.Tier;
		bool isHalfMileRace = false;
		
		LimitedRaceGroup limitedRaceGroup = RaceManager.Instance.GetTierData(tier).limitedRaceGroup;
		int raceOrderInRaceGroup = limitedRaceGroup.CurrentStep;
		
		int opponentPosition = startPos[tier] + raceOrderInRaceGroup;
		opponentPosition = UnityEngine.Random.Range(opponentPosition, limitedRaceGroup.MaxStep);

		int refTime = timeSource[tier-1].raceTimes[0].targetTimes[raceOrderInRaceGroup];
		Opponent multiOp = null;
		if (!Application.isEditor)
		{
			multiOp = MultiplayerPlayerData.OpponentFromScorePosition(opponentPosition, GetLeaderboardIdForTier(tier, isHalfMileRace));
		}

		CreateMultiplayerRace(tier, refTime, multiOp, raceData, isHalfMileRace);
	}
	
	/// <summary>
	/// Opponent position is the tier base plus the current step; the reference time comes from the
	/// ranking-mode table at that step.
	/// </summary>
	void ModifiedRaceGo(RaceData raceData) {
		int tier = raceData.Tier;
		bool isHalfMileRace = false;
		
		ModifiedRaceGroup modifiedGroup = RaceManager.Instance.GetTierData(tier).modifiedGroup;
		int raceOrderInRaceGroup = modifiedGroup.CurrentStep;
		
		int opponentPosition = startPos[tier] + raceOrderInRaceGroup;
		int refTime = timeSource[tier-1].raceTimes[0].targetTimes[raceOrderInRaceGroup];
		Opponent multiOp = null;
		if (!Application.isEditor)
		{
			multiOp = MultiplayerPlayerData.OpponentFromScorePosition(opponentPosition, GetLeaderboardIdForTier(tier, isHalfMileRace));
		}

		CreateMultiplayerRace(tier, refTime, multiOp, raceData, isHalfMileRace);
	}

	/// <summary>
	/// Same scheme as ModifiedRaceGo, using the master group's current step.
	/// </summary>
	void MasterRaceGo(RaceData raceData) {
		int tier = raceData.Tier;
		bool isHalfMileRace = false;
		
		MasterRaceGroup masterRaceGroup = RaceManager.Instance.GetTierData(tier).masterRaceGroup;
		int raceOrderInRaceGroup = masterRaceGroup.CurrentStep;
		
		int opponentPosition = startPos[tier] + raceOrderInRaceGroup;
		int refTime = timeSource[tier-1].raceTimes[0].targetTimes[raceOrderInRaceGroup];
		Opponent multiOp = null;
		if (!Application.isEditor)
		{
			multiOp = MultiplayerPlayerData.OpponentFromScorePosition(opponentPosition, GetLeaderboardIdForTier(tier, isHalfMileRace));
		}

		CreateMultiplayerRace(tier, refTime, multiOp, raceData, isHalfMileRace);
	}


	/// <summary>
	/// Tiers 1 to 5 map to their own board; any other tier falls back to Tier 1 quarter-mile.
	/// </summary>
	public static LeaderboardID GetLeaderboardIdForTier(int tier, bool isHalfMile) {
		LeaderboardID leaderboardIDMapKey = LeaderboardID.Tier_1_BestTimeQuarterMile;
		switch (tier) {
		case 1:
			leaderboardIDMapKey = isHalfMile ? LeaderboardID.Tier_1_BestTimeHalfMile : LeaderboardID.Tier_1_BestTimeQuarterMile;
			break;
		case 2:
			leaderboardIDMapKey = isHalfMile ? LeaderboardID.Tier_2_BestTimeHalfMile : LeaderboardID.Tier_2_BestTimeQuarterMile;
			break;
		case 3:
			leaderboardIDMapKey = isHalfMile ? LeaderboardID.Tier_3_BestTimeHalfMile : LeaderboardID.Tier_3_BestTimeQuarterMile;
			break;
		case 4:
			leaderboardIDMapKey = isHalfMile ? LeaderboardID.Tier_4_BestTimeHalfMile : LeaderboardID.Tier_4_BestTimeQuarterMile;
			break;
		case 5:
			leaderboardIDMapKey = isHalfMile ? LeaderboardID.Tier_5_BestTimeHalfMile : LeaderboardID.Tier_5_BestTimeQuarterMile;
			break;

		default:
			break;
		}
		return leaderboardIDMapKey;
	}

	/// <summary>
	/// Each handler gets a clone, so the caller's RaceData is not changed; the Zone clone takes the
	/// opponent from GetOpponent. For any other variant it returns false and starts nothing.
	/// </summary>
	public static bool GoRaceMultiplayer(RaceData raceData) {
		bool appliedMultiplayer = false;

        nextUsedOpponent = null;

		switch (raceData.Variant) {
		case RaceVariant.Influence:
			RaceData influenceRaceData = raceData.Clone();
			instance.InfluenceGoRace(influenceRaceData);
			appliedMultiplayer = true;
			break;
		case RaceVariant.Zone:
			RaceData zoneRaceData = raceData.Clone();
			Opponent zoneOpponent = raceData.GetOpponent();
            zoneRaceData.opponent = zoneOpponent;
			instance.StreetGoRace(zoneRaceData);
			appliedMultiplayer = true;
			break;
		case RaceVariant.Modified:
			RaceData modifiedRaceData = raceData.Clone();
			instance.ModifiedRaceGo(modifiedRaceData);
			appliedMultiplayer = true;
			break;
		case RaceVariant.Limited:
			RaceData limitedRaceData = raceData.Clone();
			instance.LimitedGoRace(limitedRaceData);
			appliedMultiplayer = true;
			break;
		case RaceVariant.Master:
			RaceData masterRaceData = raceData.Clone();
			instance.MasterRaceGo(masterRaceData);
			appliedMultiplayer = true;
			break;
		default:
			appliedMultiplayer = false;
			break;
		}

		return appliedMultiplayer;
	}


	/// <summary>
	/// Marks one more tier as loaded every ten seconds and refreshes its map items, without any
	/// leaderboard request.
	/// </summary>
	void DebugLoadLeaderboards() {
		MonoBehExtensions.StartCoroutine(this, DebugLoadLd);
	}

	System.Collections.IEnumerator DebugLoadLd() {
		yield return new WaitForSeconds(10);
		while (loadedLeaderboards <= 5) {
			loadedLeaderboards++;

			//update matching map items
			RaceMapItem[] raceItems = MenuControl.instance.mapPane.tiers[loadedLeaderboards - 1].itemsAnchor.GetComponentsInChildren<RaceMapItem>();
			foreach (RaceMapItem item in raceItems)
			{
				item.CheckMultiplayerLoadStatus(loadedLeaderboards);
			}
			yield return new WaitForSeconds(10);
		}
	}

	/// <summary>
	/// On resume, tries to return to multiplayer unless the player declined it.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			if (!DeclinedMultiplayer) {
				if (CanUseMultiplayer()) {
					SwitchBackToMultiplayer();
				}
			}
		}
	}

	/// <summary>
	/// Accepts the same five variants that GoRaceMultiplayer handles, and then also requires the
	/// general conditions.
	/// </summary>
	public static bool CanUseMultiplayer(RaceVariant raceVariant) {
		bool canUseMultiplayerForCurrentRace;
		switch (raceVariant) {
		case RaceVariant.Influence:
		case RaceVariant.Zone:
		case RaceVariant.Modified:
		case RaceVariant.Limited:
		case RaceVariant.Master:
			canUseMultiplayerForCurrentRace = true;
			break;
		default:
			canUseMultiplayerForCurrentRace = false;
			break;
		}
		return (canUseMultiplayerForCurrentRace && CanUseMultiplayer());
	}

	/// <summary>
	/// True when connected, authenticated, no connection was lost this session, the tutorial is
	/// done and the server flag is on, or at any time during a multiplayer race.
	/// </summary>
	public static bool CanUseMultiplayer() {
		bool canUseMultiplayerForCurrentTime = Connectivity.Instance.IsConnected();
		return (canUseMultiplayerForCurrentTime && GameServices.IsPlayerAuthenticated() &&
                    (!lostConnectionInThisSession) && TutorialManager.Instance.IsDone() &&
                    multiplayerEnabled) || IsInMultiplayerRace;
	}

    /// <summary>
    /// Fills 24 ranking opponents per unlocked tier from the quarter-mile boards, and only when the
    /// array exists and is non-empty. Tier 1 takes positions 0..23 in order. Higher tiers take
    /// random positions 0..9, drawn in rounds of ten shared across tiers, so each position repeats
    /// two or three times.
    /// </summary>
    public void SetRankingOpponents()
    {
        int count = 24;

        if (MultiplayerPlayerData.rankingOpponents != null &&
            MultiplayerPlayerData.rankingOpponents.Length > 0)
        {
            int tier = RaceManager.Instance.ClampedUnlockedTier;
			for (int i = 0; i < count; i++)
			{
				MultiplayerPlayerData.rankingOpponents[1, i] = MultiplayerPlayerData.OpponentFromScorePosition(i, LeaderboardID.Tier_1_BestTimeQuarterMile, true);
			}
            if (tier >= 2)
			{
				for (int i = 0; i < count; i++)
				{
					int rand = GetRandomRankingPosition();
					MultiplayerPlayerData.rankingOpponents[2, i] = MultiplayerPlayerData.OpponentFromScorePosition(rand, LeaderboardID.Tier_2_BestTimeQuarterMile, true);
				}
			}
			if (tier >= 3)
			{
				for (int i = 0; i < count; i++)
				{
					int rand = GetRandomRankingPosition();
					MultiplayerPlayerData.rankingOpponents[3, i] = MultiplayerPlayerData.OpponentFromScorePosition(rand, LeaderboardID.Tier_3_BestTimeQuarterMile, true);
				}
			}
			if (tier >= 4)
			{
				for (int i = 0; i < count; i++)
				{
					int randPos = GetRandomRankingPosition();
					MultiplayerPlayerData.rankingOpponents[4, i] = MultiplayerPlayerData.OpponentFromScorePosition(randPos, LeaderboardID.Tier_4_BestTimeQuarterMile, true);
				}
			}
			if (tier >= 5)
			{
				for (int i = 0; i < count; i++)
				{
					int rand = GetRandomRankingPosition();
					MultiplayerPlayerData.rankingOpponents[5, i] = MultiplayerPlayerData.OpponentFromScorePosition(rand, LeaderboardID.Tier_5_BestTimeQuarterMile, true);
				}
			}
        }
    }

	/// <summary>
	/// Like GetRandomNumber but keeps its list in a field. Ten draws return every value 0..9 once,
	/// the tenth being the only one left, and the next call starts a new round.
	/// </summary>
	int GetRandomRankingPosition() {
		
		int interval = 10;
		
		if (rankingRacePos == null || rankingRacePos.Count >= interval) {
			rankingRacePos = new List<int>();
		}
		
		int rand;
		do {
			rand = UnityEngine.Random.Range(0, interval);
		}
		while (rankingRacePos.Count >= interval || rankingRacePos.Contains(rand));
		
		rankingRacePos.Add(rand);
		
		return rand;
	}
}
