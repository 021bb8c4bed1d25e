/*
 * Static wrapper around the Prime31 Play Game Services plugin that signs the player in, unlocks
 * achievements, submits leaderboard scores and loads or saves the cloud snapshot. Init subscribes
 * to the plugin's listener callbacks and starts sign-in. The success or failure callback then
 * loads the first snapshot, calls the Loader's LoadManualStart and retries anything unsent. Scores
 * are cached in PlayerPrefs under "SavedReportScoreData" before submission and removed only when
 * the success callback fires. The flags isAuthenticating, isLoadingSnapshot and
 * firstSnapshotProcessed keep sign-in and snapshot loads from overlapping, and tell startup when
 * it can continue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Prime31;

// Initial setup http://developer.android.com/google/play-services/games.html#setup
// Wiki: https://github.com/Prime31/SharedPlugins/blob/master/PlayGameServices.md
public static class GameServices {
	/// <summary>
	/// Guards Init so the listener object and the event subscriptions are created only once; a
	/// second Init call does nothing.
	/// </summary>
	private static bool initialized = false;

	// For sharing
	public static string defaultShareMessage = string.Empty;
	/// <summary>
	/// Fallbacks for the Share overloads that omit a message or a URL; both start empty.
	/// </summary>
	public static string defaultShareUrl = string.Empty;

	/// <summary>
	/// Set from the "totalraces" entry of the first non-empty snapshot handled by
	/// LoadSnapshotSuccess; null until then.
	/// </summary>
	public static string snapProgress;

	/// <summary>
	/// Creates a listing of the achievement bundle ID as known by Google Play Game Services.
	/// </summary>
	private static readonly Dictionary<AchievID, string> achievIDMap = new Dictionary<AchievID, string>
	{
		{AchievID.ExampleAchieve,								"empty_id" },
		{AchievID.ShiftingMaster,								"ACHIEVEMENT_ID_SHIFTING_MASTER" },
		{AchievID.StartingMaster,								"ACHIEVEMENT_ID_STARTING_MASTER" },
		{AchievID.IKnowHowToShift,								"ACHIEVEMENT_ID_I_KNOW_HOW_TO_SHIFT" },
		{AchievID.IKnowHowToStart,								"ACHIEVEMENT_ID_I_KNOW_HOW_TO_START" },

		{AchievID.LuckyDriver,									"ACHIEVEMENT_ID_LUCKY_DRIVER" },
		{AchievID.SkilledDriver,								"ACHIEVEMENT_ID_SKILLED_DRIVER" },
		{AchievID.MasterDriver,									"ACHIEVEMENT_ID_MASTER_DRIVER" },

		{AchievID.SerialWinner,									"ACHIEVEMENT_ID_SERIAL_WINNER" },
		{AchievID.ThisIsYourDay,								"ACHIEVEMENT_ID_THIS_IS_YOUR_DAY" },

		{AchievID.LoyalCustomer,								"ACHIEVEMENT_ID_LOYAL_CUSTOMER" },
		{AchievID.CarCollector,									"ACHIEVEMENT_ID_CAR_COLLECTOR" },

		{AchievID.ShoppingManiac,								"ACHIEVEMENT_ID_SHOPPING_MANIAC" },
		{AchievID.UpgradesManiac,								"ACHIEVEMENT_ID_UPGRADES_MANIAC" },

		{AchievID.DocksBossBattlesCompleted,					"ACHIEVEMENT_ID_DOCKS_BOSS_BATTLES" },
		{AchievID.DocksAllRacesCompleted,						"ACHIEVEMENT_ID_DOCKS_ALL_RACES" },

		{AchievID.SuburbsBossBattlesCompleted,					"ACHIEVEMENT_ID_SUBURBS_BOSS_BATTLES" },
		{AchievID.SuburbsAllRacesCompleted,						"ACHIEVEMENT_ID_SUBURBS_ALL_RACES" },

		{AchievID.HighwayBossBattlesCompleted,					"ACHIEVEMENT_ID_HIGHWAY_BOSS_BATTLES" },
		{AchievID.HighwayAllRacesCompleted,						"ACHIEVEMENT_ID_HIGHWAY_ALL_RACES" },

		{AchievID.LittleAsiaBossBattlesCompleted,				"ACHIEVEMENT_ID_LITTLE_ASIA_BOSS_BATTLES" },
		{AchievID.LittleAsiaAllRacesCompleted,					"ACHIEVEMENT_ID_LITTLE_ASIA_ALL_RACES" },

		{AchievID.DowntownBossBattlesCompleted,					"ACHIEVEMENT_ID_DOWNTOWN_BOSS_BATTLES" },
		{AchievID.DowntownAllRacesCompleted,					"ACHIEVEMENT_ID_DOWNTOWN_ALL_RACES" },

		{AchievID.EngineTweaker,								"ACHIEVEMENT_ID_ENGINE_TWEAKER" },
		{AchievID.NitrousTweaker,								"ACHIEVEMENT_ID_NITROUS_TWEAKER" },
		{AchievID.IntakeTweaker,								"ACHIEVEMENT_ID_INTAKE_TWEAKER" },
		{AchievID.TurboTweaker,									"ACHIEVEMENT_ID_TURBO_TWEAKER" },
		{AchievID.BodyTweaker,									"ACHIEVEMENT_ID_BODY_TWEAKER" },
		{AchievID.TiresTweaker,									"ACHIEVEMENT_ID_TIRES_TWEAKER" },
		{AchievID.GearboxTweaker,								"ACHIEVEMENT_ID_GEARBOX_TWEAKER" },

		{AchievID.JustOneMoreRace,								"ACHIEVEMENT_ID_JUST_ONE_MORE_RACE" },

		{AchievID.Millionare,									"ACHIEVEMENT_ID_MILLIONARE" },
		{AchievID.CarOfYourDreams,								"ACHIEVEMENT_ID_CAR_OF_YOUR_DREAMS" },
		{AchievID.Master,										"ACHIEVEMENT_ID_MASTER" },

		{AchievID.LoyalPlayer,									"ACHIEVEMENT_ID_LOYAL_PLAYER" },
		{AchievID.ModifiedRacer,								"ACHIEVEMENT_ID_MODIFIED_RACER" },

		{AchievID.DocksKing,									"ACHIEVEMENT_ID_DOCKS_KING" },
		{AchievID.SuburbsKing,									"ACHIEVEMENT_ID_SUBURBS_KING" },
		{AchievID.HighwayKing,									"ACHIEVEMENT_ID_HIGHWAY_KING" },
		{AchievID.LittleAsiaKing,								"ACHIEVEMENT_ID_LITTLE_ASIA_KING" },
		{AchievID.DowntownKing,									"ACHIEVEMENT_ID_DOWNTOWN_KING" }
	};




	/// <summary>
	/// Creates a listing of the leaderboard bundle ID as known by Google Play Game Services.
	/// </summary>
	public static readonly Dictionary<LeaderboardID, string> leaderboardIDMap = new Dictionary<LeaderboardID, string>
	{
		{LeaderboardID.ExampleLeaderboard,						"empty_id" },
		{LeaderboardID.AllPerfectStarts,						"LEADERBOARD_ID_ALL_PERFECT_STARTS" },
		{LeaderboardID.AllPerfectShifts,						"LEADERBOARD_ID_ALL_PERFECT_SHIFTS" },
		{LeaderboardID.TotalDistance,							"LEADERBOARD_ID_TOTAL_DISTANCE" },
		{LeaderboardID.TotalCashEarned,							"LEADERBOARD_ID_TOTAL_CASH_EARNED" },
		{LeaderboardID.CollectedCars,							"LEADERBOARD_ID_COLLECTED_CARS" },

		{LeaderboardID.Tier_1_BestTimeQuarterMile,				"LEADERBOARD_ID_TIER_1_QUARTER_MILE" },
		{LeaderboardID.Tier_1_BestTimeHalfMile,					"LEADERBOARD_ID_TIER_1_HALF_MILE" },

		{LeaderboardID.Tier_2_BestTimeQuarterMile,				"LEADERBOARD_ID_TIER_2_QUARTER_MILE" },
		{LeaderboardID.Tier_2_BestTimeHalfMile,					"LEADERBOARD_ID_TIER_2_HALF_MILE" },

		{LeaderboardID.Tier_3_BestTimeQuarterMile,				"LEADERBOARD_ID_TIER_3_QUARTER_MILE" },
		{LeaderboardID.Tier_3_BestTimeHalfMile,					"LEADERBOARD_ID_TIER_3_HALF_MILE" },

		{LeaderboardID.Tier_4_BestTimeQuarterMile,				"LEADERBOARD_ID_TIER_4_QUARTER_MILE" },
		{LeaderboardID.Tier_4_BestTimeHalfMile,					"LEADERBOARD_ID_TIER_4_HALF_MILE" },

		{LeaderboardID.Tier_5_BestTimeQuarterMile,				"LEADERBOARD_ID_TIER_5_QUARTER_MILE" },
		{LeaderboardID.Tier_5_BestTimeHalfMile,					"LEADERBOARD_ID_TIER_5_HALF_MILE" },

		{LeaderboardID.PersonalBestTimeQuarterMile,				"LEADERBOARD_ID_PERSONAL_BEST_QUARTER_MILE" },
		{LeaderboardID.PersonalBestTimeHalfMile,				"LEADERBOARD_ID_PERSONAL_BEST_HALF_MILE" },
		{LeaderboardID.empty_id,								"empty_id" }
	};

	/// <summary>
	/// Raised on each successful sign-in, after the first snapshot load has been requested and
	/// before saved achievements and scores are retried.
	/// </summary>
	public static event Action PlayerAuthdEvent;
	/// <summary>
	/// One-shot action run at the end of PlayerAuthenticated and then cleared. ShowLeaderboards and
	/// ShowAchievements assign it with =, which replaces any earlier handler, and PlayerAuthFailed
	/// discards it.
	/// </summary>
	public static event Action afterSignInEvent;

	/// <summary>
	/// Init the service.
	/// </summary>
	public static void Init() {
		if(!initialized) {

			Prime31.PlayGameServices.enableDebugLog( false );

			ListenForEvents();
			
			Prime31.PlayGameServices.enableDebugLog( false );

			// Sign-in starts only when the plugin reports no signed-in player; its outcome arrives
			// later through PlayerAuthenticatedAnd or PlayerAuthFailed.
			if(!IsPlayerAuthenticated()) {
				AuthenticatePlayer();
			}

			initialized = true;

			// Without cloud saves there is no snapshot to wait for, so the startup flag is set
			// here rather than in the snapshot callbacks.
			if(!useGoogleDrive) {
				firstSnapshotProcessed = true;
			}
		}
	}

	/// <summary>
	/// True from the start of an online sign-in until PlayerAuthenticated or PlayerAuthFailed
	/// clears it, so repeated calls do not start a second authentication.
	/// </summary>
	static bool isAuthenticating = false;
	/// <summary>
	/// Read by Init and by each snapshot method; the snapshot callbacks are subscribed only if this
	/// is true when Init runs.
	/// </summary>
	public static bool useGoogleDrive = true;

	/// <summary>
	/// Authenticates the player with the service.
	/// </summary>
	public static void AuthenticatePlayer() {
		if(isAuthenticating)
			return;

		isAuthenticating = true;

		// Offline, no callback will arrive, so the method clears its own guard, marks the first
		// snapshot as handled and starts the Loader directly instead of waiting.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Prime31.PlayGameServices.authenticate();
		} else {
			isAuthenticating = false;
			firstSnapshotProcessed = true;

			if(Loader.instance!=null) {
				Loader.instance.LoadManualStart();
			}
		}

		
	}

	/// <summary>
	/// Tell us if player is authenticated with the service.
	/// </summary>
	public static bool IsPlayerAuthenticated() {
		return Prime31.PlayGameServices.isSignedIn();
	}

	public static string GetPlayerName()
	{
		
		// Without a signed-in player the name falls back to the literal "Player".
		if( IsPlayerAuthenticated() )
		{
			Prime31.GPGPlayerInfo playerInfo = Prime31.PlayGameServices.getLocalPlayerInfo();
			return playerInfo.name;
		}
		return "Player";
	}

	/// <summary>
	/// Logs the user out of the service.
	/// </summary>
	public static void LogOut() {
		Prime31.PlayGameServices.signOut();
	}

	/// <summary>
	/// Show the leaderboard UI in the Google Game Services API
	/// </summary>
	public static void ShowLeaderboards() {
		// When no player is signed in, the method stores itself as the after-sign-in action so it
		// runs again once PlayerAuthenticated fires; if sign-in fails, that action is dropped.
		if(!IsPlayerAuthenticated()) {
			afterSignInEvent = ShowLeaderboards;
			AuthenticatePlayer();
		} else {
			Prime31.PlayGameServices.showLeaderboards();
		}
	}

	/// <summary>
	/// Show the achievements UI in the Google Game Services API
	/// </summary>
	public static void ShowAchievements() {
		// Same deferral as ShowLeaderboards: it runs once after a successful sign-in and is
		// dropped on failure.
		if(!IsPlayerAuthenticated()) {
			afterSignInEvent = ShowAchievements;
			AuthenticatePlayer();
		} else {
			Prime31.PlayGameServices.showAchievements();
		}
	}
	#region API methods - achievement and leaderboard

	/// <summary>
	/// Wrapper to report an achievement, given his achievement ID.
	/// (achievementID = the achievement bundle ID from the service)
	/// </summary>
	public static void ReportAchiev(string achievID) {
		// Skipped when no player is signed in or while the "Loader" scene is active; this overload
		// passes the ID to the plugin unchanged.
		if(IsPlayerAuthenticated() && !IsInLoader()) {
			if(logEnabled) 
				Debug.Log("ReportAchiev [Remote]: " + achievID);
			
			Prime31.PlayGameServices.unlockAchievement(achievID, true);
		}
	}

	/// <summary>
	/// Wrapper to report an achievement, given his achievementName.
	/// (achievementName is the key that we gave to the achievement in the CSV file)
	/// We might want to use the achievement ID to prevent some users to hack the SharedPreferences
	/// file. But this method is only used by ourselves anyway.
	/// </summary>
	public static void ReportAchiev(AchievID achievID) {
		// The enum is mapped to its service ID through achievIDMap; an enum value missing from the
		// map throws KeyNotFoundException before anything is sent.
		if(IsPlayerAuthenticated() && !IsInLoader()) {
			if(logEnabled) 
				Debug.Log("ReportAchiev [Remote]: " + achievID);
			
			Prime31.PlayGameServices.unlockAchievement(achievIDMap[achievID], true);
		}
	}

	/// <summary>
	/// Adds numSteps to an incremental achievement under the same sign-in and Loader-scene
	/// conditions as ReportAchiev; the enum must exist in achievIDMap.
	/// </summary>
	public static void IncrementAchiev(AchievID achievID, int numSteps) {
		if(IsPlayerAuthenticated() && !IsInLoader()) {
			if(logEnabled) 
				Debug.Log("ReportAchiev [Remote Inc]: " + achievID);
			
			Prime31.PlayGameServices.incrementAchievement(achievIDMap[achievID], numSteps);
		}
	}

	/// <summary>
	/// The enum overloads resolve the leaderboard ID through leaderboardIDMap and end in the string
	/// overload, which does the caching and the submission.
	/// </summary>
	public static void ReportScore(LeaderboardID leaderboardID, long score, bool isTime = false ) {
		ReportScore( leaderboardIDMap[ leaderboardID ], score, isTime );
	}

	/// <summary>
	/// ProcessScore returns the int widened to long without change, so a score of 1234 is submitted
	/// as 1234.
	/// </summary>
	public static void ReportScore(LeaderboardID leaderboardID, int score, bool isTime = false) {
		ReportScore( leaderboardID, ProcessScore( score ), isTime );
	}

	public static void ReportScore( string leaderboardID, long score, bool isTime = false ) {
		// Scores of zero or less are neither cached nor sent; they are only logged through
		// ScoreReportFailed.
		if( score <= 0 ) {

			if( logEnabled )
				Debug.LogWarning("Trying to report score " + score);

			ScoreReportFailed( "trying to report 0 or less score");
			return;
		}
		
		if( logEnabled )
			Debug.Log("REPORTING SCORE TO REMOTE " + leaderboardID + " " + score);

		// The score is cached before the sign-in check. A score made while offline or during the
		// tutorial is therefore kept, and TryReportSavedScores resends it at the next sign-in.
		SaveReportScoreData(leaderboardID, score, isTime);
		
		// Submission also waits until the tutorial is done and the Loader scene has been left; the
		// success callback later removes the cache entry through ScoreReported.
		if( IsPlayerAuthenticated() && TutorialManager.Instance.IsDone() && !IsInLoader() ) {
			Prime31.PlayGameServices.submitScore(leaderboardID, score, string.Empty);
		}
	}

	/// <summary>
	/// True while the active scene is named "Loader". It holds back unlocks, score submissions and,
	/// unless a delayed save is forced, snapshot saves during startup.
	/// </summary>
	static bool IsInLoader(){
		return Application.loadedLevelName.Equals("Loader");
	}
	#endregion API methods

	/// <summary>
	/// The time goes to the board for the tier and distance with isTime set, so the local cache
	/// keeps the lowest time rather than the highest.
	/// </summary>
	public static void TryReportTimeAndDistance(int time, int tier, string carId, RaceDistance distance, float totalDistance, bool overallBest) {

		// Stays empty_id when tier is not 1 to 5 or distance is neither QuarterMile nor Half; that
		// entry maps to the string "empty_id", which is then reported like any other ID.
		LeaderboardID board = LeaderboardID.empty_id;
		
		if(distance == RaceDistance.QuarterMile) {
			if( tier == 1 )
				board = LeaderboardID.Tier_1_BestTimeQuarterMile;
			else if( tier == 2 )
				board = LeaderboardID.Tier_2_BestTimeQuarterMile;
			else if( tier == 3 )
				board = LeaderboardID.Tier_3_BestTimeQuarterMile;
			else if( tier == 4 )
				board = LeaderboardID.Tier_4_BestTimeQuarterMile;
			else if( tier == 5 )
				board = LeaderboardID.Tier_5_BestTimeQuarterMile;

		} else if(distance == RaceDistance.Half) {
			
			if( tier == 1 )
				board = LeaderboardID.Tier_1_BestTimeHalfMile;
			else if( tier == 2 )
				board = LeaderboardID.Tier_2_BestTimeHalfMile;
			else if( tier == 3 )
				board = LeaderboardID.Tier_3_BestTimeHalfMile;
			else if( tier == 4 )
				board = LeaderboardID.Tier_4_BestTimeHalfMile;
			else if( tier == 5 )
				board = LeaderboardID.Tier_5_BestTimeHalfMile;

		}

		ReportScore( board, time, true );



		// total distance
		float totalX100 = totalDistance*100;
		// Distance is sent in hundredths. Convert.ToInt32 rounds to the nearest integer, so 3.14
		// becomes 314. The total is sent on every call, whatever the race time.
		int score = Convert.ToInt32( totalX100 );

		ReportScore( LeaderboardID.TotalDistance, score, false );

		// try to report personal best at the same time
		if( overallBest ) {
			// The personal-best boards get the same time only when the caller passes overallBest;
			// other distances send nothing here.
			if( distance == RaceDistance.QuarterMile ) {
				ReportScore( LeaderboardID.PersonalBestTimeQuarterMile, time, true );
			} else if( distance == RaceDistance.Half ) {
				ReportScore( LeaderboardID.PersonalBestTimeHalfMile, time, true );
			}
		}
	}

	public static void TryReportTotalCash(long totalCash)
	{
		// Uses the long overload directly, so large cash totals are not narrowed to int.
		ReportScore(LeaderboardID.TotalCashEarned, totalCash, false);
	}

	public static void TryReportPerfectShiftsAndPerfectStarts(int idealShifts, int idealStarts) {
		// Each count goes to its own board; a count of zero is dropped by ReportScore's
		// positive-score rule.
		ReportScore( LeaderboardID.AllPerfectShifts, idealShifts, false );
		ReportScore( LeaderboardID.AllPerfectStarts, idealStarts, false );
	}

	public static void TryReportCollectedCars( int carsCount ) {
		ReportScore( LeaderboardID.CollectedCars, carsCount, false );
	}



	// maintaining a local cache of sent data to google play services, so if on start data was not received, 
	// on connect we should try to report the achievements and scores

	/// <summary>
	/// Saves the report score data to local storage.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard identifier.</param>
	/// <param name="score">Score.</param>
	public static void SaveReportScoreData(string leaderboardId, long score, bool isTime = false)
	{

		// The cache is one string of alternating leaderboard IDs and scores, each followed by '|',
		// for example "A|120|B|45|".
		string existingScores = PlayerPrefs.GetString("SavedReportScoreData");
		bool newEntry = true;
		if (!string.IsNullOrEmpty(existingScores))
		{
			string[] inMemoryData = existingScores.Split('|');

			for (int i = 0; i < inMemoryData.Length; i++)
			{
				// A matching entry keeps the better value: the higher one for normal scores and
				// the lower one for times. With "A|120|" stored, reporting 150 gives "A|150|",
				// while a time of 150 leaves 120.
				if (!string.IsNullOrEmpty(inMemoryData[i]) && inMemoryData[i].Equals(leaderboardId))
				{
					newEntry = false;

					if (!isTime)
					{

						if (Convert.ToInt64(inMemoryData[i + 1]) >= score)
						{
							if (logEnabled)
							{
							}

						}
						else
						{
							inMemoryData[i + 1] = score.ToString();
							if (logEnabled)
							{
							}
						}
					}
					else
					{
						if (Convert.ToInt64(inMemoryData[i + 1]) <= score)
						{
							if (logEnabled)
							{
							}

						}
						else
						{
							inMemoryData[i + 1] = score.ToString();
							if (logEnabled)
							{
							}
						}
					}



					// Only the first pair with a matching ID is compared and updated.
					break;
				}
			}

			// The string is rebuilt from the non-empty tokens, which also drops the empty token
			// that Split yields after the trailing '|'.
			existingScores = string.Empty;

			for (int i = 0; i < inMemoryData.Length; i++)
			{
				if (!string.IsNullOrEmpty(inMemoryData[i]))
					existingScores += inMemoryData[i] + "|";
			}
		}

		// An ID that was not found is appended as a new pair; on an empty cache this writes the
		// first pair, for example "A|120|".
		if (newEntry)
		{
			existingScores += leaderboardId + "|" + score + "|";
		}

		PlayerPrefs.SetString("SavedReportScoreData", existingScores);
	}

	/// <summary>
	/// Updates the report score data.
	/// </summary>
	public static void UpdateReportScoreData(LeaderboardID leaderboardId)
	{
		UpdateReportScoreData(leaderboardIDMap[leaderboardId]);
	}

	public static void UpdateReportScoreData(string leaderboardId)
	{
		string existingScores = PlayerPrefs.GetString("SavedReportScoreData");
		if (!string.IsNullOrEmpty(existingScores))
		{
			string[] inMemoryData = existingScores.Split('|');

			for (int i = 0; i < inMemoryData.Length; i++)
			{
				// Every pair with a matching ID has both its ID and its score blanked, and the
				// rebuild then drops them. Removing A from "A|120|B|45|" leaves "B|45|".
				if (!string.IsNullOrEmpty(inMemoryData[i]) && inMemoryData[i].Equals(leaderboardId))
				{
					inMemoryData[i] = inMemoryData[i + 1] = string.Empty;

				}
			}

			existingScores = string.Empty;

			for (int i = 0; i < inMemoryData.Length; i++)
			{
				if (!string.IsNullOrEmpty(inMemoryData[i]))
					existingScores += inMemoryData[i] + "|";
			}
			// The cache is written back only when it existed; an empty cache is left untouched.
			PlayerPrefs.SetString("SavedReportScoreData", existingScores);
		}
	}

	/// <summary>
	/// Loads the Leaderboard Data. Warning, Not Used.
	/// </summary>
	public static void LoadLeaderboardData(LeaderboardID leaderboardID, int positionsToGet, bool getTop)
	{
	}

	/// <summary>
	/// Loads the achievements data.
	/// </summary>
	public static void LoadAchievementsData() {
	}

	/// <summary>
	/// Processes the score before reporting it.
	/// </summary>
	/// <returns>The score.</returns>
	/// <param name="preScore">Pre score.</param>
	static long ProcessScore(int preScore) {
		// do nothing, because GPS will be doing it for us: http://developer.android.com/google/play/leaderboards/formatting.html
		return preScore;
	}

	/// <summary>
	/// Asks the plugin to load the profile image when running on Android, an avatar URI exists and
	/// the player is signed in; the method returns null in every case.
	/// </summary>
	public static string[] GetPlayerData() {
		Prime31.GPGPlayerInfo info = Prime31.PlayGameServices.getLocalPlayerInfo();

		if(Application.platform == RuntimePlatform.Android &&
			info.avatarUri != null && IsPlayerAuthenticated()) {

			Prime31.PlayGameServices.loadProfileImageForUri( info.avatarUri );
		}
		return null;
	}

	public static void Share() {
		Share( defaultShareMessage, defaultShareUrl );
	}
	public static void Share( string initialMessage ) {
		Share( initialMessage, defaultShareUrl );
	}

	public static void Share( string initialMessage, string url ) {
		// The dialog opens only for a signed-in player; otherwise the call does nothing.
		if( IsPlayerAuthenticated() ) {
			Prime31.PlayGameServices.showShareDialog( initialMessage, url );
		}
	}

	[Obsolete]
	public static void ShowPlusOneButton()
	{

	}

	[Obsolete]
	public static void HidePlusOneButton()
	{

	}

	#region propagate events from lib to static service wrapper
	static bool logEnabled = false;
	
	/// <summary>
	/// When score is reported successfully.
	/// Should we do something in particular?
	/// </summary>
	/// <param name="message">Message.</param>
	static void ScoreReported(string message) {
		// The success callback carries the leaderboard ID, so the matching cached pair is removed
		// and will not be resent.
		if( logEnabled ) Debug.Log("SUCCESS REPORT SCORE " + message );
		UpdateReportScoreData(message);
	}

	/// <summary>
	/// When report score fails, for example.
	/// </summary>
	/// <param name="reason">Reason.</param>
	static void ScoreReportFailed(string reason) {
		// Only logs, so any cached pair for that board stays and is retried at the next sign-in.
		if( logEnabled )
			Debug.LogWarning("FAILURE REPORT SCORE " + reason);
	}

	/// <summary>
	/// When an achievement was successfully reported.
	/// </summary>
	/// <param name="message">achievementID.</param>
	static void AchievReported(string message) {
		if( logEnabled ) {
			Debug.Log("Achievement Unlocked. (" + message + ")");
		}
		// The ID from the plugin is compared with each managed achievement's ID mapped through
		// GetAchieveBundleId; matches are flagged so that TryReportSavedAchieves skips them.
		foreach(var item in AchievementManager.Instance.achievements)
		{
			if( message == GetAchieveBundleId( item.Value.id ) )
			{
				item.Value.reportedToServices = true;
			}
		}
	}

	/// <summary>
	/// When a report fails to send.
	/// </summary>
	/// <param name="reason">Reason.</param>
	static void AchievReportFailed(string reason) {
		if( logEnabled )
			Debug.LogWarning("Achievement Failed to unlock. " + reason );
	}

	public static void LoadSnapshot() {
		if( useGoogleDrive )
		{
			// Only one load of the "Main" snapshot runs at a time; the load callbacks clear
			// isLoadingSnapshot. Nothing happens without a signed-in player.
			if( !isLoadingSnapshot && IsPlayerAuthenticated() ) {

				isLoadingSnapshot = true;
				Prime31.PlayGameServices.loadSnapshot("Main");
			}
		}
	}

	/// <summary>
	/// Tells startup whether the first cloud snapshot has been handled. It is set by an applied or
	/// empty snapshot, a failed load, a failed or offline sign-in, or cloud saves being disabled.
	/// </summary>
	public static bool firstSnapshotProcessed = false;
	static bool isLoadingSnapshot = false;

	/// <summary>
	/// Calls the player fully authenticated.
	/// </summary>
	/// <param name="param">Parameter.</param>
	static void PlayerAuthenticatedAnd(string param) {

		// The argument from the plugin's success callback is ignored.
		PlayerAuthenticated();
	}

	/// <summary>
	/// When player has been fully authenticated.
	/// </summary>
	static void PlayerAuthenticated() {
		if( logEnabled )
			Debug.Log("Player authenticated.");

		// The snapshot is requested only until the first one has been handled, so later sign-ins
		// do not load it again.
		if( !firstSnapshotProcessed && useGoogleDrive ) {
			LoadSnapshot(); // we want the snapshot at load
		}

		if( PlayerAuthdEvent != null )
			PlayerAuthdEvent();

		// Achievements unlocked while signed out are resent first, then the achievement state is
		// saved, then cached scores are resent; isAuthenticating is cleared only after all of
		// this.
		TryReportSavedAchieves();

		AchievementManager.Instance.Save();

		TryReportSavedScores();

		isAuthenticating = false;

		// The pending action is cleared after it runs, so a deferred ShowLeaderboards or
		// ShowAchievements opens only once.
		if( afterSignInEvent != null ) {
			afterSignInEvent();
			afterSignInEvent = null;
		}
	}

	/// <summary>
	/// Player authentication failed.
	/// </summary>
	/// <param name="reason">Reason.</param>
	static void PlayerAuthFailed(string reason) {
		if( logEnabled )
			Debug.LogWarning("Player FAIL authenticated.");

		// On failure the pending action is dropped and startup stops waiting for a snapshot, so
		// the Loader continues without cloud data.
		afterSignInEvent = null;
		firstSnapshotProcessed = true;
		
		if(Loader.instance!=null) {
			Loader.instance.LoadManualStart();
		}

		isAuthenticating = false;
	}

	
	/// <summary>
	/// Listen for events from the underlying library, in this case prime 31
	/// </summary>
	static void ListenForEvents() {
		// The listener component is spawned under the object returned by PersistentAnchor.Get()
		// and then named; the handlers below adapt its callbacks to the methods above.
		GooglePlayServicesEventListener listener = CreationHelper.SpawnScriptInstance<GooglePlayServicesEventListener>( PersistentAnchor.Get() );
		listener.name = "GPGSEventListener";

		GooglePlayServicesEventListener.authenticationSucceeded += PlayerAuthenticatedAnd;
		GooglePlayServicesEventListener.authenticationFailed += PlayerAuthFailed;

		// The snapshot handlers are subscribed only when cloud saves are enabled at Init time.
		if (useGoogleDrive) {
			GooglePlayServicesEventListener.saveSnapshotSucceeded += SaveSnapshotSuccess;
			GooglePlayServicesEventListener.saveSnapshotFailed += SaveSnapshotFailed;
			GooglePlayServicesEventListener.loadSnapshotSucceeded += LoadSnapshotSuccess;
			GooglePlayServicesEventListener.loadSnapshotFailed += LoadSnapshotFailed;
		}

		GooglePlayServicesEventListener.submitScoreSucceeded += ScoreReportedAnd;
		GooglePlayServicesEventListener.submitScoreFailed += ScoreReportFailedAnd;

		GooglePlayServicesEventListener.unlockAchievementSucceeded += AchieveUnlockedSuccess;
		GooglePlayServicesEventListener.unlockAchievementFailed += AchieveUnlockFailed;
	}

	
	/// <summary>
	/// These adapters drop the extra callback arguments. Score reports keep only the leaderboard
	/// ID, failures keep only the error text and unlocks keep only the achievement ID.
	/// </summary>
	static void ScoreReportedAnd(string leaderboardId, Dictionary<string, object> scoreReport)
	{
		ScoreReported(leaderboardId);
	}

	static void ScoreReportFailedAnd(string leaderboardId, string error)
	{
		ScoreReportFailed(error);
	}

	static void AchieveUnlockedSuccess(string achievementId, bool newlyUnlocked)
	{
		AchievReported(achievementId);
	}

	static void AchieveUnlockFailed(string achievementId, string error)
	{
		AchievReportFailed(error);
	}

	public static void SaveSnapshotSuccess() {
	}
	public static void SaveSnapshotFailed(string error) {
	}

	public static void LoadSnapshotSuccess(Prime31.GPGSnapshot snapshot) {
		
		// A null snapshot is ignored. The data is decoded as UTF-8 text and applied only for the
		// first snapshot after startup; later loads just clear the loading flag.
		if(useGoogleDrive) {
			if( snapshot==null )
				return;
			
			string snapshotText = Encoding.UTF8.GetString(snapshot.snapshotData);

			if(!firstSnapshotProcessed) {
				// An empty remote save means there is nothing to restore, so startup goes on with
				// the local data.
				if( string.IsNullOrEmpty( snapshotText ) ) { // IF NO DATA ON REMOTE
					firstSnapshotProcessed = true;
					if(Loader.instance!=null)
						Loader.instance.LoadManualStart();
					return;
				}

				// The text must be a JSON object of string values with a "totalraces" key; if that
				// key is missing, the dictionary indexer throws KeyNotFoundException.
				Dictionary<string, string> file = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(snapshotText);

				snapProgress = file["totalraces"];

				// The raw text is handed to DistributedPrefs, then Global.ForceReload(true) and
				// PopupManager.ClearAll run before the Loader is started.
				DistributedPrefs.loadedSnapshot = snapshotText;

				Global.ForceReload(true);

				PopupManager.ClearAll();


				firstSnapshotProcessed = true;
				
				if(Loader.instance!=null)
					Loader.instance.LoadManualStart();
			}
			isLoadingSnapshot = false;
		}
	}

	public static void SaveSnapshot(string key, byte[] data) {
		if( useGoogleDrive )
		{
			// Saves need a signed-in player and must not run in the Loader scene unless
			// SaveManager.isForcedDelayedSave is set. The tutorial must also be done and no ad
			// showing. If any check fails, the forced flag stays set for a later call.
			if(IsPlayerAuthenticated() && (!IsInLoader() || SaveManager.isForcedDelayedSave) ) {
				if( TutorialManager.Instance.IsDone() && !AdManager.isAdShowing ) {
					
					// The save time is stored as epoch time under "GPSSNAP_DATE" and PlayerPrefs
					// is flushed before the upload; conflicts are resolved with the LastKnownGood
					// policy.
					PlayerPrefs.SetString("GPSSNAP_DATE", DateTime.Now.toEpochTime().ToString());
					PlayerPrefs.Save();
					Prime31.PlayGameServices.saveSnapshot( key, true, data, "Top bike user save game.", GPGSnapshotConflictPolicy.LastKnownGood );
					SaveManager.isForcedDelayedSave = false;
				}
			}
		}
	}

	public static void LoadSnapshotFailed(string error) {
		if( useGoogleDrive )
		{
			// A failed load lets startup go on only if the first snapshot was still pending; the
			// loading flag is cleared so that LoadSnapshot can try again.
			if( !firstSnapshotProcessed ) {
				firstSnapshotProcessed = true;
				if(Loader.instance!=null) {
					Loader.instance.LoadManualStart();
				}
			}

			isLoadingSnapshot = false;
		}
	}
	#endregion

	/// <summary>
	/// App logic method, not related to the lib.
	/// Identifies the achiev bundleID from the achieveId (server
	/// identifier) to get the achievement name.
	/// </summary>
	/// <returns>The achieve bundle identifier.</returns>
	/// <param name="achieveId">Achieve identifier.</param>
	public static string GetAchieveBundleId( string achieveId ) {
		// The ID string is parsed as an integer and cast to AchievID, so "3" selects the member
		// with value 3. Non-numeric text throws FormatException, and a value missing from the map
		// throws KeyNotFoundException.
		int achIDInt = Convert.ToInt32( achieveId );
		return achievIDMap[(AchievID)achIDInt];
	}

	public static void TryReportSavedScores() {
		string existingScores = PlayerPrefs.GetString("SavedReportScoreData");
		if (!string.IsNullOrEmpty(existingScores)) {
			// Pairs are read two tokens at a time and resubmitted through ReportScore, which
			// caches them again unchanged and submits them if allowed; an entry leaves the cache
			// only through the success callback.
			string[] inMemoryData = existingScores.Split('|');
			
			// i+=2 for skipping the leaderboardId and score pairs
			for (int i = 0; i < inMemoryData.Length; i+=2) {
				if( !string.IsNullOrEmpty(inMemoryData[i])) {
					if(logEnabled)
						Debug.Log( "Reporting score " + inMemoryData[i] );

					ReportScore(inMemoryData[i], Convert.ToInt64(inMemoryData[i+1]));
				}
			}
		} else {
			if(logEnabled)
				Debug.Log( "No saved scores to report" );
		}
	}

	/// <summary>
	/// In case an achievement is unlocked while the player isnt authenticated, we will report
	/// the achievement at authentication time.
	/// </summary>
	public static void TryReportSavedAchieves()
	{

		if(logEnabled)
		{
			Debug.Log("TryReportSavedAchieves");
		}
		// Any achievement that is unlocked but not yet confirmed by AchievReported is reported
		// again through its own TryReportToGameServices.
		foreach (var item in AchievementManager.Instance.achievements)
		{
			if (item.Value.unlocked && !item.Value.reportedToServices)
			{
				item.Value.TryReportToGameServices();
			}
		}
	}
	
	public static void ResetPlayerData()
	{
	}
}
