using UnityEngine;

public class MultiplayerAndroid {
	#if UNITY_ANDROID
    private static AndroidJavaClass _plugin;

    static MultiplayerAndroid() {
        if (Application.platform == RuntimePlatform.Android) {
            if (_plugin == null) {
                _plugin = new AndroidJavaClass("com.syrivex.gpsexpansion.UnityPlugin");
            }
        }
    }

    public static void GetTopScores(string leaderboardId, int iterations) {
        _plugin.CallStatic("loadTopScores", leaderboardId, iterations);
    }

    public static void GetCenteredScores(string leaderboardId, int iterations) {
        _plugin.CallStatic("loadPlayerCenteredScores", leaderboardId, iterations);
    }

    public static void GetMoreScores(int pageDirection) {
        _plugin.CallStatic("loadMoreScores", pageDirection);
    }

	public static void GetPlayerScore(string leaderboardId) {
		Prime31.PlayGameServices.loadCurrentPlayerLeaderboardScore(leaderboardId, Prime31.GPGLeaderboardTimeScope.AllTime, false);
	}
	#endif
}
