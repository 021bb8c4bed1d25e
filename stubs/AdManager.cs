// Stand-in for the ad service (AdManager), not rebuilt: no ad is ever ready, so none is ever shown.
using System;

public class AdManager
{
	static readonly AdManager instance = new AdManager();

	public static bool AdsEnabled = true;

	public static event Action InterstitialClosedEvent;

	public static AdManager Instance
	{
		get { return instance; }
	}

	public static bool isAdShowing
	{
		get { return false; }
	}

	// True when an interstitial is shown on the way back from a race; none is.
	public static bool CameBackFromGame()
	{
		return false;
	}

	public static void ConfigureAdSystem()
	{
	}

	public static bool IsVideoAdReady()
	{
		return false;
	}

	public static bool ShouldWaitForEntry()
	{
		return AdsEnabled;
	}

	public bool IsEntryReady()
	{
		return false;
	}

	public void MarkLoaderFinished()
	{
	}

	public bool TryShowEntry()
	{
		return false;
	}

	public bool TryShowRewardedVideo()
	{
		return false;
	}
}
