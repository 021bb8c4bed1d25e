// Stand-in for Prime31's Google Play Games, iCloud and Facebook plug-ins (Prime31), and the Play Games expansion's Java
// plug-in that loads pages of scores: Play Games signs in when asked unless the device is offline and keeps its service
// side in PlayGames.json in the persistent data folder; iCloud keeps the cloud's copy in iCloud.json there; no Facebook session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope
	{
		AllTime
	}

	public enum GPGSnapshotConflictPolicy
	{
		LastKnownGood
	}

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
		public string avatarUri;
		public string avatarUrl;
	}

	public class GPGScore
	{
		public string playerId;
		public string displayName;
		public string avatarUrl;
		public string formattedScore;
		public double rank;
	}

	public class GPGSnapshot
	{
		public byte[] snapshotData;
	}

	// The plug-in's receiver object; the game spawns it and listens on its static events.
	public class GooglePlayServicesEventListener : MonoBehaviour
	{
		public static event Action<string> authenticationSucceeded;
		public static event Action<string> authenticationFailed;
		public static event Action<string> profileImageLoadedAtPath;
		public static event Action<GPGSnapshot> loadSnapshotSucceeded;
		public static event Action<string> loadSnapshotFailed;
		public static event Action saveSnapshotSucceeded;
		public static event Action<string> saveSnapshotFailed;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceeded;
		public static event Action<string, string> submitScoreFailed;
		public static event Action<string, bool> unlockAchievementSucceeded;
		public static event Action<string, string> unlockAchievementFailed;
		public static event Action<List<GPGScore>> loadScoresSucceeded;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceeded;
		public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailed;

		internal static void AuthenticationSucceeded(string playerId)
		{
			if (authenticationSucceeded != null)
			{
				authenticationSucceeded(playerId);
			}
		}

		internal static void LoadSnapshotSucceeded(GPGSnapshot snapshot)
		{
			if (loadSnapshotSucceeded != null)
			{
				loadSnapshotSucceeded(snapshot);
			}
		}

		internal static void SaveSnapshotSucceeded()
		{
			if (saveSnapshotSucceeded != null)
			{
				saveSnapshotSucceeded();
			}
		}

		internal static void SubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
		{
			if (submitScoreSucceeded != null)
			{
				submitScoreSucceeded(leaderboardId, report);
			}
		}

		internal static void UnlockAchievementSucceeded(string achievementId, bool newlyUnlocked)
		{
			if (unlockAchievementSucceeded != null)
			{
				unlockAchievementSucceeded(achievementId, newlyUnlocked);
			}
		}

		internal static void LoadScoresSucceeded(List<GPGScore> scores)
		{
			if (loadScoresSucceeded != null)
			{
				loadScoresSucceeded(scores);
			}
		}

		internal static void LoadCurrentPlayerLeaderboardScoreSucceeded(GPGScore score)
		{
			if (loadCurrentPlayerLeaderboardScoreSucceeded != null)
			{
				loadCurrentPlayerLeaderboardScoreSucceeded(score);
			}
		}

		internal static void AuthenticationFailed(string error)
		{
			if (authenticationFailed != null)
			{
				authenticationFailed(error);
			}
		}

		internal static void LoadSnapshotFailed(string error)
		{
			if (loadSnapshotFailed != null)
			{
				loadSnapshotFailed(error);
			}
		}

		internal static void SaveSnapshotFailed(string error)
		{
			if (saveSnapshotFailed != null)
			{
				saveSnapshotFailed(error);
			}
		}

		internal static void SubmitScoreFailed(string leaderboardId, string error)
		{
			if (submitScoreFailed != null)
			{
				submitScoreFailed(leaderboardId, error);
			}
		}

		internal static void UnlockAchievementFailed(string achievementId, string error)
		{
			if (unlockAchievementFailed != null)
			{
				unlockAchievementFailed(achievementId, error);
			}
		}

		internal static void LoadCurrentPlayerLeaderboardScoreFailed(string leaderboardId, string error)
		{
			if (loadCurrentPlayerLeaderboardScoreFailed != null)
			{
				loadCurrentPlayerLeaderboardScoreFailed(leaderboardId, error);
			}
		}
	}

	public static class PlayGameServices
	{
		const string SignedOut = "not signed in";
		const int PageSize = 25;

		internal class Score
		{
			public string playerId { get; set; }
			public string name { get; set; }
			public long score { get; set; }
		}

		internal class Leaderboard
		{
			public bool smallerIsBetter { get; set; }
			public List<Score> scores { get; set; } = new List<Score>();
		}

		internal class Achievement
		{
			public bool unlocked { get; set; }
			public int steps { get; set; }
		}

		/// <summary>The service side, as PlayGames.json holds it.</summary>
		internal class Service
		{
			public GPGPlayerInfo player { get; set; }
			public Dictionary<string, Leaderboard> leaderboards { get; set; } = new Dictionary<string, Leaderboard>();
			public Dictionary<string, Achievement> achievements { get; set; } = new Dictionary<string, Achievement>();
			public Dictionary<string, string> snapshots { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true, IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};
		static bool signedIn;

		// A restart of the engine is a new process: signed out.
		static PlayGameServices()
		{
			EngineLoop.ResetDone += () => signedIn = false;
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayGames.json"); } }

		static Service Load()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Service>(File.ReadAllText(FilePath), options) : new Service();
		}

		static void Save(Service service)
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(service, options));
		}

		/// <summary>The board's scores, best first, with their ranks.</summary>
		static List<GPGScore> Ranked(Service service, string leaderboardId)
		{
			Leaderboard board;
			if (!service.leaderboards.TryGetValue(leaderboardId, out board))
			{
				return new List<GPGScore>();
			}
			return board.scores.OrderBy(s => board.smallerIsBetter ? s.score : -s.score).Select((s, i) => new GPGScore
			{
				playerId = s.playerId, displayName = s.name, avatarUrl = string.Empty, formattedScore = s.score.ToString(), rank = i + 1
			}).ToList();
		}

		public static void enableDebugLog(bool shouldEnable)
		{
		}

		public static void authenticate()
		{
			if (Application.Offline)
			{
				GooglePlayServicesEventListener.AuthenticationFailed("sign in failed");
				return;
			}
			Service service = Load();
			if (service.player == null)
			{
				// The player's id is a new random one and the name the computer's user name, made
				// once and kept in PlayGames.json; the real service signs in to a Google account,
				// which gives both.
				service.player = new GPGPlayerInfo { playerId = Guid.NewGuid().ToString("N"), name = Environment.UserName };
				Save(service);
			}
			signedIn = true;
			GooglePlayServicesEventListener.AuthenticationSucceeded(service.player.playerId);
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static void signOut()
		{
			signedIn = false;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return signedIn ? Load().player : null;
		}

		/// <summary>
		/// Nothing is loaded and profileImageLoadedAtPath is never raised here, while the real
		/// plug-in downloads the image and raises the event with its path.
		/// </summary>
		public static void loadProfileImageForUri(string uri)
		{
		}

		/// <summary>
		/// Only sets EngineLoop.Overlay to a text list of every board and its ranked scores,
		/// instead of showing the native leaderboard screen.
		/// </summary>
		public static void showLeaderboards()
		{
			Service service = Load();
			EngineLoop.Overlay = "Leaderboards" + string.Concat(service.leaderboards.Keys.Select(id => "\n  " + id
				+ string.Concat(Ranked(service, id).Select(s => "\n    " + s.rank + ". " + s.displayName + ": " + s.formattedScore))));
		}

		public static void showAchievements()
		{
			EngineLoop.Overlay = "Achievements" + string.Concat(Load().achievements.Select(a => "\n  " + a.Key + ": "
				+ (a.Value.unlocked ? "unlocked" : a.Value.steps + " steps")));
		}

		public static void showShareDialog(string prefillText, string urlToShare)
		{
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Achieve(achievementId, 0, true);
		}

		/// <summary>
		/// Here steps only add up: the achievement never unlocks and no event is raised, whereas on
		/// Google Play an incremental achievement unlocks once its step total is reached.
		/// </summary>
		public static void incrementAchievement(string achievementId, int numSteps)
		{
			Achieve(achievementId, numSteps, false);
		}

		static void Achieve(string achievementId, int numSteps, bool unlock)
		{
			if (!signedIn)
			{
				GooglePlayServicesEventListener.UnlockAchievementFailed(achievementId, SignedOut);
				return;
			}
			Service service = Load();
			Achievement achievement;
			if (!service.achievements.TryGetValue(achievementId, out achievement))
			{
				service.achievements[achievementId] = achievement = new Achievement();
			}
			bool newlyUnlocked = unlock && !achievement.unlocked;
			achievement.unlocked |= unlock;
			achievement.steps += numSteps;
			Save(service);
			if (unlock)
			{
				GooglePlayServicesEventListener.UnlockAchievementSucceeded(achievementId, newlyUnlocked);
			}
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			if (!signedIn)
			{
				GooglePlayServicesEventListener.SubmitScoreFailed(leaderboardId, SignedOut);
				return;
			}
			Service service = Load();
			Leaderboard board;
			if (!service.leaderboards.TryGetValue(leaderboardId, out board))
			{
				// As the service is set up: the game's time boards (each quarter and half mile's) rank the smaller first.
				service.leaderboards[leaderboardId] = board = new Leaderboard { smallerIsBetter = leaderboardId.EndsWith("_MILE") };
			}
			Score own = board.scores.FirstOrDefault(s => s.playerId == service.player.playerId);
			if (own == null)
			{
				board.scores.Add(own = new Score { playerId = service.player.playerId, name = service.player.name, score = score });
			}
			else if (board.smallerIsBetter ? score < own.score : score > own.score)
			{
				own.score = score;
			}
			Save(service);
			GooglePlayServicesEventListener.SubmitScoreSucceeded(leaderboardId, new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", own.score } });
		}

		/// <summary>
		/// timeScope and isSocial are ignored: there is one all-time ranking of everyone on the
		/// board.
		/// </summary>
		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial)
		{
			if (!signedIn)
			{
				GooglePlayServicesEventListener.LoadCurrentPlayerLeaderboardScoreFailed(leaderboardId, SignedOut);
				return;
			}
			Service service = Load();
			GPGScore own = Ranked(service, leaderboardId).FirstOrDefault(s => s.playerId == service.player.playerId);
			if (own == null)
			{
				// The request went through, but the player has no score on the board.
				GooglePlayServicesEventListener.LoadCurrentPlayerLeaderboardScoreFailed(leaderboardId, "STATUS_OK");
				return;
			}
			GooglePlayServicesEventListener.LoadCurrentPlayerLeaderboardScoreSucceeded(own);
		}

		/// <summary>
		/// The expansion plug-in's score pages (its Java class, called through AndroidJavaClass): a page of the top
		/// scores, or one centred on the player.
		/// </summary>
		internal static void CallExpansion(string methodName, object[] args)
		{
			Service service = Load();
			List<GPGScore> scores = Ranked(service, (string)args[0]);
			int first = 0;
			if (methodName == "loadPlayerCenteredScores")
			{
				int own = scores.FindIndex(s => s.playerId == service.player.playerId);
				first = Math.Max(0, Math.Min(own - PageSize / 2, scores.Count - PageSize));
			}
			GooglePlayServicesEventListener.LoadScoresSucceeded(scores.Skip(first).Take(PageSize).ToList());
		}

		public static void loadSnapshot(string snapshotName)
		{
			if (!signedIn)
			{
				GooglePlayServicesEventListener.LoadSnapshotFailed(SignedOut);
				return;
			}
			string data;
			Load().snapshots.TryGetValue(snapshotName, out data);
			GooglePlayServicesEventListener.LoadSnapshotSucceeded(new GPGSnapshot { snapshotData = Encoding.UTF8.GetBytes(data ?? string.Empty) });
		}

		/// <summary>
		/// The bytes are kept as UTF-8 text, so only valid UTF-8 data comes back byte for byte, and
		/// createIfMissing, description and the conflict policy are ignored; the real service
		/// stores the bytes as given.
		/// </summary>
		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			if (!signedIn)
			{
				GooglePlayServicesEventListener.SaveSnapshotFailed(SignedOut);
				return;
			}
			Service service = Load();
			service.snapshots[snapshotName] = Encoding.UTF8.GetString(data);
			Save(service);
			GooglePlayServicesEventListener.SaveSnapshotSucceeded();
		}

		public static void deleteSnapshot(string snapshotName)
		{
			Service service = Load();
			if (service.snapshots.Remove(snapshotName))
			{
				Save(service);
			}
		}
	}

	public static class iCloudBinding
	{
		/// <summary>
		/// The cloud's copy is iCloud.json in the persistent data folder, as other devices wrote it, and this device's
		/// copy of what it last took from there iCloud.device.json: online, the keys whose values differ are taken and
		/// raised in changedKeysEvent as one JSON object.
		/// </summary>
		public static void Init()
		{
			string cloudPath = Path.Combine(Application.persistentDataPath, "iCloud.json");
			string devicePath = Path.Combine(Application.persistentDataPath, "iCloud.device.json");
			if (Application.Offline || !File.Exists(cloudPath))
			{
				return;
			}
			JsonObject cloud = JsonNode.Parse(File.ReadAllText(cloudPath)).AsObject();
			JsonNode device = File.Exists(devicePath) ? JsonNode.Parse(File.ReadAllText(devicePath)) : new JsonObject();
			JsonObject changed = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> key in cloud)
			{
				if (!JsonNode.DeepEquals(key.Value, device[key.Key]))
				{
					changed[key.Key] = key.Value == null ? null : key.Value.DeepClone();
				}
			}
			File.WriteAllText(devicePath, cloud.ToJsonString());
			if (changed.Count > 0)
			{
				iCloudEvents.ChangedKeys(changed.ToJsonString());
			}
		}

		public static void UseICloudPrompt()
		{
		}

		/// <summary>
		/// The key-value store holds nothing here: HasKey is false, the getters give the default,
		/// and the setters and deletes do nothing, while the real binding works on the iCloud
		/// key-value store.
		/// </summary>
		public static bool HasKey(string key)
		{
			return false;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
		}

		public static void SetFloat(string key, float value)
		{
		}

		public static void DeleteKey(string key)
		{
		}

		public static void DeleteAll()
		{
		}
	}

	public static class iCloudEvents
	{
		public static event Action<string> changedKeysEvent;
		public static event Action<bool> useICloudResponse;

		internal static void ChangedKeys(string json)
		{
			if (changedKeysEvent != null)
			{
				changedKeysEvent(json);
			}
		}
	}

	public static class FacebookCombo
	{
		/// <summary>
		/// Fixed at false, so no session is ever open; the real plug-in reports whether the
		/// Facebook session is valid.
		/// </summary>
		public static bool isSessionValid()
		{
			return false;
		}
	}
}
