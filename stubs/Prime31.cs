// Stand-in for Prime31's Google Play Games, iCloud and Facebook plug-ins (Prime31): a device that is signed out, with no cloud and no Facebook session.
using System;
using System.Collections.Generic;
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

		public static void enableDebugLog(bool shouldEnable)
		{
		}

		public static void authenticate()
		{
			GooglePlayServicesEventListener.AuthenticationFailed("sign in failed");
		}

		public static bool isSignedIn()
		{
			return false;
		}

		public static void signOut()
		{
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return null;
		}

		public static void loadProfileImageForUri(string uri)
		{
		}

		public static void showLeaderboards()
		{
		}

		public static void showAchievements()
		{
		}

		public static void showShareDialog(string prefillText, string urlToShare)
		{
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			GooglePlayServicesEventListener.UnlockAchievementFailed(achievementId, SignedOut);
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			GooglePlayServicesEventListener.UnlockAchievementFailed(achievementId, SignedOut);
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			GooglePlayServicesEventListener.SubmitScoreFailed(leaderboardId, SignedOut);
		}

		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial)
		{
			GooglePlayServicesEventListener.LoadCurrentPlayerLeaderboardScoreFailed(leaderboardId, SignedOut);
		}

		public static void loadSnapshot(string snapshotName)
		{
			GooglePlayServicesEventListener.LoadSnapshotFailed(SignedOut);
		}

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			GooglePlayServicesEventListener.SaveSnapshotFailed(SignedOut);
		}

		public static void deleteSnapshot(string snapshotName)
		{
		}
	}

	public static class iCloudBinding
	{
		public static void Init()
		{
		}

		public static void UseICloudPrompt()
		{
		}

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
	}

	public static class FacebookCombo
	{
		public static bool isSessionValid()
		{
			return false;
		}
	}
}
