/*
 * Runs the startup screen: it initialises global systems, loads the Menu scene in the background,
 * waits for the privacy policy to close and for an entry ad to be shown or skipped, then removes
 * itself. Start chains the coroutines Load, WaitForPrivacyPolicy, ShowAdCor and WaitForAutodestroy
 * in that order. The bar and one of six randomly chosen captions advance as stages pass. Menu
 * input and saving stay suppressed until Autodestroy, which needs both loadEnd and loadMenuEnd;
 * ContinueWithLoad can release input earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Other.Info;
using UnityEngine;
using DG.Tweening;

public class Loader : MonoBehaviour, IEscapeBackable
{
	public TextMesh waitLabel;
	public ProgressBar bar;
	public PrivacyPolicy privacyPolicy;
	bool changedTextOnLoad;
	/// <summary>
	/// Seconds that WaitForInterstitialCache waits for the entry ad before moving on.
	/// </summary>
	float adLoadTimeout = 5f;
	bool policyReady = false;
	bool loadEnd = false;		//ad cache and load
	bool loadMenuEnd = false;	//load menu level
	bool continueProcessed = false;
	public static bool allowGpsSignInAfterAd = false;

	/// <summary>
	/// Static, so LoadManual can start at most once per application run, even across Loader
	/// instances.
	/// </summary>
	private static bool loadManualStarted = false;

	List<string> strings = new List<string>()
				{						        
						"Adding little tweaks...",
						"Adjusting aerodynamics...",
						"Adjusting compression ratio...",						
						"Blending colours...",		
						"Checking for imperfections...",
						"Cleaning air vents...",						
						"Cooling down turbochargers...",						
						"Decreasing intake temperatures...",	
						"Derusting metal plates...",
						"Drawing finish line...",						
						"Refilling engine fluids...",						
						"Filling oil...",						
						"Getting crackers for celebration party...",						
						"Importing boats...",						
						"Loading the game...",
						"Polishing seat upholstery...",						
						"Preparing a fireworks display...",						
						"Refilling nitrous tank...",
						"Replacing filters...",						
						"Replacing superchargers...",						
						"Saving whales...",
						"Setting weight distribution...",						
						"Shaving cats...",						
						"Testing fuel efficiency...",						
						"Testing the bass...",						
						"Tuning engines...",						
						"Watering horses...",						
				};                                                                

	List<string> usedStrings = new List<string>();

	public static Loader instance = null;

	void Awake()
	{
      PrivacyPolicy.onClosed += PrivacyPolicyClosed;
			instance = this;
			
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		DontDestroyOnLoad(gameObject);

		// Suppressed here and again in Start, so no menu touch is taken before loading ends.
		MenuControl.InputSuppressedByLoader = true;
	}

	IEnumerator Start()
	{
		MenuControl.InputSuppressedByLoader = true;

		Application.backgroundLoadingPriority = ThreadPriority.High;

		for(int i =0; i <6; i++)
		{
			// Six captions, indices 0 to 5, are read by Load and WaitForInterstitialCache.
			usedStrings.Add(strings.PopRandom());
		}
        
		// Each stage finishes before the next begins. When GameServices.useGoogleDrive is set,
		// Load skips the menu, and LoadManualStart must be called for WaitForAutodestroy to end.
		yield return StartCoroutine("Load");
        yield return StartCoroutine(nameof(WaitForPrivacyPolicy));
        yield return StartCoroutine(nameof(ShowAdCor));
        yield return StartCoroutine(nameof(WaitForAutodestroy));

    yield return null;
	}

	IEnumerator WaitForAutodestroy()
	{
		// loadEnd comes from the ad path and loadMenuEnd from the scene load; either may arrive
		// first.
		while (!loadEnd || !loadMenuEnd)
		{
			yield return null;
		}

		Autodestroy();
	}

	IEnumerator WaitForPrivacyPolicy()
	{
		while(!policyReady)
			yield return null;
		// A half-second pause after the policy closes, before any ad is attempted.
		yield return new WaitForSeconds(.5f);
	}

	public void EscapeButtonAction()
	{

	}

	void OnDestroy()
	{
		EscapeButtonHandler.Deregister(this);
		PrivacyPolicy.onClosed -= PrivacyPolicyClosed;
        instance = null;
    }

	public void EntryAdClosed()
	{
		ContinueWithLoad();
	}

	IEnumerator Load()
	{
		bar.Set(0.1f);

        waitLabel.text = usedStrings[0];
			                
        yield return null;

			Global.Init();
			SaveManager.Instance.SuppressSaves = true;

		bar.Set(0.2f);
		waitLabel.text = usedStrings[1];

			yield return null;

			Global.LateInit();

		bar.Set(0.4f);
		waitLabel.text = usedStrings[2];

		yield return null;

		ReportToAnalytics();
		// The timer is spawned under the persistent anchor only in a first session.
		if(GameSessionInfo.IsFirst())
			CreationHelper.SpawnScriptInstance<FirstSessionAnalyticsTimer>(PersistentAnchor.Get());

		yield return null;

		if(!GameServices.useGoogleDrive)
		{
			AsyncOperation asyncOp = Application.LoadLevelAsync("Menu");
			while(!asyncOp.isDone)
			{
				yield return null;
				if(!changedTextOnLoad && asyncOp.progress > 0.5f)
				{
					changedTextOnLoad = true;
					waitLabel.text = usedStrings[3];
					}
				// Scene progress fills the bar from 0.4 to 0.6; e.g. progress 0.5 shows 0.5.
				bar.Set(0.4f + asyncOp.progress * 0.2f);
			}
			loadMenuEnd = true;

			yield return StartCoroutine(nameof(WaitForInterstitialCache));
			}
		}

	public void LoadManualStart()
	{
		if (Loader.loadManualStarted)
		{
			return;
		}

		Loader.loadManualStarted = true;
		// Starting by string begins the same scene-load sequence that Load runs automatically.
		base.StartCoroutine("LoadManual");
	}
	IEnumerator LoadManual()
	{
		AsyncOperation asyncOp = Application.LoadLevelAsync("Menu");
		while (!asyncOp.isDone)
		{
			yield return null;
			if (!changedTextOnLoad && asyncOp.progress > 0.5f)
			{
				changedTextOnLoad = true;
				waitLabel.text = usedStrings[3];
			}
			bar.Set(0.4f + asyncOp.progress * 0.2f);
		}
		loadMenuEnd = true;
		yield return StartCoroutine(nameof(WaitForInterstitialCache));
	}

	IEnumerator WaitForInterstitialCache()
	{
		waitLabel.text = usedStrings[4];

		float timeout = adLoadTimeout;

		if(AdManager.ShouldWaitForEntry())
		{
			// Stops when the entry ad is ready or after adLoadTimeout seconds, whichever comes
			// first.
			while(!AdManager.Instance.IsEntryReady() && timeout > 0)
			{
				// The bar goes from 0.6 toward 1 as the timeout runs out; e.g. with 2.5 of 5
				// seconds left it shows 0.6 + 0.4 × 0.5 = 0.8.
				bar.Set(0.6f + 0.4f * (1- timeout/adLoadTimeout));
				timeout -= Time.deltaTime;
				yield return null;
				}

			yield return null;
			}
		else
		{
			loadEnd = true;
			}

		bar.Set(1f);
		waitLabel.text = usedStrings[5];
	}

    IEnumerator ShowAdCor()
    {
        if (AdManager.ShouldWaitForEntry() && AdManager.AdsEnabled && Connectivity.Instance.IsConnected())
        {
            // The handler is attached only if the ad is ready before showing;
            // InterstitialDismissed then sets loadEnd when AdManager raises
            // InterstitialClosedEvent.
            if (AdManager.Instance.IsEntryReady())
                AdManager.InterstitialClosedEvent += InterstitialDismissed;

            if (AdManager.Instance.TryShowEntry())
            {
            }
            else
            {
                // The ad could not be shown, so loadEnd is set directly instead of waiting for a
                // close.
                loadEnd = true;
            }
        }
        else
        {
            loadEnd = true;
        }

        yield return null;
    }
    void InterstitialDismissed()
    {
        loadEnd = true;
    }

    void PrivacyPolicyClosed(bool accepted)
    {
        // Any close counts, whether accepted or not.
        policyReady = true;
    }

    public void ContinueWithLoad()
	{
		if(continueProcessed)
			return;
		continueProcessed = true;

		// Re-enables menu input only; saves and the Loader's removal still wait for Autodestroy.
		MenuControl.InputSuppressedByLoader = false;
	}

		void ReportToAnalytics()
		{
			// Returning players report two events now; a first session queues one pending event
			// instead.
			if(GameSessionInfo.sessionNumber > 1)
			{
				var param = new Dictionary<string, object>()
					{
						{"entry_hour", GetAnalyticsTime()},						
						{"burned_fuel", ProfileData.TotalUsedFuel},						
						{"equipped_car_id", "c" + CarManager.Instance.CurrentPlayerCarId},						
						{"facebook_connected", Prime31.FacebookCombo.isSessionValid()},						
						{"current_tier", "T" + RaceManager.Instance.UnlockedTier},                        
                        {"previous_session_number", GameSessionInfo.sessionNumber -1},
                        {"session_number", GameSessionInfo.sessionNumber},
					};
				if(!string.IsNullOrEmpty(Notifications.LaunchNotifId))
					param.Add("notif_id", Notifications.LaunchNotifId);

				Analytics.ReportEvent("session_start_basic", param);

				string eventName = "session_start_adv";
				param = new Dictionary<string, object>()
					{
							{"spend_silver_upgrades", ProfileData.TotalUpgradeCash},							
							{"spend_gold_upgrades", ProfileData.TotalUpgradePremium},						
							{"spend_silver_cars", ProfileData.TotalCarCash},							
							{"spend_gold_cars", ProfileData.TotalCarPremium},							
							{"total_early", ProfileData.TotalEarlyShifts},							
							{"total_perfect", ProfileData.TotalPerfectShifts},							
							{"total_late", ProfileData.TotalLateShifts},
						};
				Analytics.ReportEvent(eventName, param);
			}
			else
			{
				Analytics.AddPendingEvent(
						"1st_session_start", 
						new Dictionary<string, object>(){
								{"loader", 1},
						});
			}
		}

		string GetAnalyticsTime()
		{
			// For example, 14:30 rounds up to hour 15 and gives "14-15", 14:00 stays at 14 and
			// gives "13-14", 0:30 gives "0-3", 3:20 gives "3-5", and 23:10 wraps to hour 0 and
			// gives "23-0".
			int minute = DateTime.Now.Minute;
						
			//math.ceil hack
			int hour = minute >= 1 ? DateTime.Now.AddHours(1).Hour : DateTime.Now.Hour;

			switch(hour)
			{
			case 1:
			case 2:
			case 3:
				return "0-3";				
			case 4:
			case 5:
				return "3-5";				
			case 0:
			case 24:
				return "23-0";			
			default:
				return (hour-1)+"-"+hour;
			}
		}

	void Autodestroy()
	{
        // Unsubscribed before destruction, so the static event no longer references this Loader.
        AdManager.InterstitialClosedEvent -= InterstitialDismissed;

        SaveManager.Instance.SuppressSaves = false;
		MenuControl.InputSuppressedByLoader = false;
		AdManager.Instance.MarkLoaderFinished();

		if (gameObject != null)
			Destroy(gameObject);
	}

	}
