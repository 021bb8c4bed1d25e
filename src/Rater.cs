/*
 * Decides whether a rating prompt may be shown and records the answer: after any rating CanAsk
 * stays false, while a player who chose not now can be asked in a later session. Each answer is
 * reported to analytics, and a 4-5 answer opens the store page for the Android bundle id.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Rater
{
	private const string PrefsKey = "Rater";
	private const string iOS6ReviewLink = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID";
	private const string iOSReviewLink = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";

	public static bool rated;
	/// <summary>
	/// Not saved, so it resets on each launch.
	/// </summary>
	public static bool askedThisSession;

	public static void Init()
	{
		Load();
	}

	public static void MarkAsked()
	{
		askedThisSession = true;
	}

	public static bool CanAsk()
	{ 
		return !rated && !askedThisSession;
	}

	public static void NoAction()
	{
		ReportToAnalytics("not now");
	}

	public static void LowAction()
	{
		rated = true;
		ReportToAnalytics("1-3");
		Save();
	}

	public static void HighAction()
	{
		rated = true;
		ReportToAnalytics("4-5");
		Application.OpenURL(GetReviewUrl());
		Save();
	}

	private static void ReportToAnalytics(string decision)
	{
		string eventName = "rater";
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		parameters.Add("session_number", GameSessionInfo.sessionNumber);
		parameters.Add("choice", decision);
		Analytics.ReportEvent(eventName, parameters);
		Analytics.ReportPendingEvent("1st_session_end");
	}

	private static string GetReviewUrl()
	{
		return "market://details?id=" + AndroidBundleId.GetAndroidBundleId();
	}

	private static void Save()
	{
		PlayerPrefs.SetInt(PrefsKey, rated.ToBit());
		PlayerPrefs.Save();
	}

	private static void Load()
	{
		// Only a stored 1 counts as rated; a missing key reads as 0.
		rated = PlayerPrefs.GetInt(PrefsKey) == 1;
	}
}
