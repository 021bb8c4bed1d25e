/*
 * Sends custom events to Unity Analytics and mirrors each one to Google Analytics. Unity events
 * are capped at 80 per window. A window starts with the first accepted event and is reset by a
 * one-hour timer on the spawned component. Init must run before any event is reported, because
 * that first event calls the instance's StartTimer. Pending events merge parameters under one name
 * and are sent on demand, when the app pauses, or on quit.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class Analytics : MonoBehaviour
{
	private const string unityAnalyticsId = "YOUR_UNITY_ANALYTICS_APP_ID";
	
	private class PendingEvent 
	{
		public string eventName;
		public Dictionary<string, object> eventParams;
	}
	
	private static Analytics instance;
	/// <summary>
	/// Counts events that Unity accepted in the current window, store events included; TimerEnded
	/// sets it back to 0.
	/// </summary>
	private static int currentEventCount = 0; 
	/// <summary>
	/// Only ReportEvent checks this cap, so store events can push currentEventCount past 80.
	/// </summary>
	private static int normalEventCountMax = 80;
	private static int normalEventsSkippedCount = 0;
	private static int storeEventsSkippedCount = 0;
	
	/// <summary>
	/// Holds at most one entry per event name, because AddPendingEvent merges into an existing
	/// entry.
	/// </summary>
	private static List<PendingEvent> pendingEvents = new List<PendingEvent>();
	
	public static void Init()
	{
		var googleAnalytics = CreationHelper.SpawnLocal<GoogleAnalyticsV4>("Prefab/GAv4", PersistentAnchor.Get(), Vector3.zero);
		googleAnalytics.name = "GoogleAnalyticsV4";
		// The tracker's session starts here, before any event is mirrored through
		// GoogleAnalyticsV4.instance.
		googleAnalytics.StartSession();
		googleAnalytics.LogScreen("Loader");
		GoogleAdWordsPlugin.Init();
		
		//UnityAnalytics Section
		UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK(unityAnalyticsId);
		
		instance = CreationHelper.SpawnScriptInstance<Analytics>(PersistentAnchor.Get());
	}
	
	public static void AddPendingEvent(string eventName, Dictionary<string, object> eventParams)
	{
		// Parameters for a name that is already pending are merged: matching keys are overwritten
		// and new keys are added. For example, pending {a:1} followed by {a:2, b:3} gives {a:2,
		// b:3}.
		PendingEvent pendingEvent = pendingEvents.Find(pe => pe.eventName == eventName);
		if (pendingEvent != null) 
		{
			foreach (KeyValuePair<string, object> keyPair in eventParams) 
			{
				if (pendingEvent.eventParams.ContainsKey(keyPair.Key)) 
				{
					pendingEvent.eventParams[keyPair.Key] = keyPair.Value;
				}
				else 
				{
					pendingEvent.eventParams.Add(keyPair.Key, keyPair.Value);
				}
			}
		}
		else 
		{
			PendingEvent newPendingEvent = new PendingEvent();
			newPendingEvent.eventName = eventName;
			// The caller's dictionary is stored by reference, so later merges modify that same
			// object.
			newPendingEvent.eventParams = eventParams;
			pendingEvents.Add(newPendingEvent);
		}
	}
	
	private static void ReportAllPendingEvents()
	{
		foreach (PendingEvent pendingEvent in pendingEvents) 
		{
			// Each pending event goes through ReportEvent and its cap, so entries over the cap are
			// counted as skipped and then cleared, not kept.
			ReportEvent(pendingEvent.eventName, pendingEvent.eventParams);
		}
		
		pendingEvents.Clear();
	}
	
	public static void ReportPendingEvent(string eventName)
	{
		PendingEvent pendingEvent = pendingEvents.Find(pe => pe.eventName == eventName);
		if (pendingEvent != null) 
		{
			ReportEvent(pendingEvent.eventName, pendingEvent.eventParams);
			pendingEvents.Remove(pendingEvent);
		}
	}
	
	/// <summary>
	/// The first event sent in a window, a store event too, starts the one-hour timer. Events
	/// over the cap, and failed sends, only raise normalEventsSkippedCount. The Google mirror is
	/// sent either way.
	/// </summary>
	public static void ReportEvent(string eventName, Dictionary<string, object> eventParams)
	{
		if (currentEventCount < normalEventCountMax)
		{
			// Only an Ok result counts toward the cap.
			AnalyticsResult result = UnityAnalytics.CustomEvent(eventName, eventParams);
			if (result != AnalyticsResult.Ok)
			{
				normalEventsSkippedCount++;	
			}
			else
			{
				// The window is anchored to the first accepted event. After TimerEnded resets the
				// count to 0, the next accepted event starts a new hour.
				if (currentEventCount == 0)
				{
					instance.StartTimer();	
				}
				currentEventCount++;	
			}
		}
		else
		{
			normalEventsSkippedCount++;	
		}

		ReportGoogleEventWithUAEvent(eventName, eventParams);
	}
	
	public static void ReportStoreEvent(string eventName, Dictionary<string, object> eventParams)
	{
		// Store events bypass the hourly limit but still get included in the count
		AnalyticsResult result = UnityAnalytics.CustomEvent(eventName, eventParams);
		if (result != AnalyticsResult.Ok)
		{
			// Failures are counted separately from normal skips.
			storeEventsSkippedCount++;	
		}
		else
		{
			if (currentEventCount == 0)
			{
				instance.StartTimer();	
			}
			currentEventCount++;	
		}

		ReportGoogleEventWithUAEvent(eventName, eventParams);
	}
	
	public static void ReportTransaction(string id, decimal price, string receipt)
	{
		string signature = null;
		try
		{
			// The receipt is parsed as JSON for a top-level signature field. Any parse error is
			// swallowed, signature stays null, and the transaction is still sent.
			if (!String.IsNullOrEmpty(receipt))
			{
				JsonData receiptInfo = JsonMapper.ToObject(receipt);
				if (receiptInfo.Keys.Contains("signature"))
				{
					signature = receiptInfo["signature"].ToString();	
				}
			}
		}
		catch (Exception)
		{
		}
		
		UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction(id, price, "USD", receipt, signature);
		
		// The price is rounded up to a whole number for the AdWords event name, so 2.99 is
		// reported as purchase3, matching the AdWordsTest buttons.
		GoogleAdWordsPlugin.ReportEvent("purchase" + Mathf.CeilToInt(((float)price)));
	}
	
	private static void ReportGoogleEventWithUAEvent(string name, Dictionary<string, object> eventParams)
	{
		// Each parameter is sent as its own Google event. A string goes as text with value 0, an
		// int or long goes as the value, and float, double and decimal are rounded up, so 2.1 is
		// sent as 3. Other types are not sent. The try block is inside the loop, so an error on
		// one parameter does not stop the rest.
		foreach (KeyValuePair <string, object> kvp in eventParams)
		{
			if (kvp.Value is string)
			{
				GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, kvp.Value.ToString(), 0);	
			}
			else
			{
				try
				{
					if (kvp.Value is int)
					{
						GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, String.Empty, (int)kvp.Value);
					}
					else if (kvp.Value is long)
					{
						GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, String.Empty, (long)kvp.Value);
					}
					else if (kvp.Value is float)
					{
						GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, String.Empty, Mathf.CeilToInt((float)kvp.Value));
					}
					else if (kvp.Value is double)
					{
						GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, String.Empty, Mathf.CeilToInt((float)((double)kvp.Value)));
					}
					else if (kvp.Value is decimal)
					{
						GoogleAnalyticsV4.instance.LogEvent(name, kvp.Key, String.Empty, Mathf.CeilToInt((float)((decimal)kvp.Value)));
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
	
	public static void ReportGoogleIAPEvent(string transactionId, string name, string sku, string category, float price, int quantity, string currency)
	{
		GoogleAnalyticsV4.instance.LogItem(transactionId, name, sku, category, price, quantity, currency);
	}

	// 1 hour timer to limit events per hour
	public void StartTimer()
	{
		// startDate is the reference point OnApplicationPause uses when it re-arms the timer on
		// resume.
		startDate = DateTime.Now;
		this.Invoke(TimerEnded, 3600);
	}

	public void TimerEnded()
	{
		// Only the count is reset here; no new window starts until the next accepted event.
		currentEventCount = 0;	
	}

	/// <summary>
	/// This starts at DateTime's minimum value. A resume before any timer has started therefore
	/// measures 3600 seconds or more and calls TimerEnded, which only sets an already-zero count.
	/// </summary>
	private DateTime startDate = new DateTime();
	void OnApplicationPause(bool paused)
	{
		// Pauses flagged by Global are ignored entirely: the timer is not re-armed and pending
		// events are not flushed.
		if (Global.PauseEventSuppressed())
			return;

		if (!paused)
		{
			// On resume, the time left in the hour is taken from wall-clock time. For example, a
			// window that started 3000 s ago is re-scheduled to end in 600 s, and one that started
			// 3600 s or more ago ends at once.
			int secondsSinceTimerStart = (int)(DateTime.Now - startDate).TotalSeconds;
			if (secondsSinceTimerStart >= 3600)
			{
				this.CancelInvoke(TimerEnded);
				TimerEnded();
			}
			else
			{
				this.Reinvoke(TimerEnded, 3600 - secondsSinceTimerStart);	
			}
		}
		else
		{
			// Going into pause flushes every pending event.
			ReportAllPendingEvents();	
		}

	}

	void OnApplicationQuit()
	{
		ReportAllPendingEvents();	
	}
	
	/// <summary>
	/// Builds one "key =&gt; value" line per entry. A null value prints as empty text, and a null
	/// dictionary returns an empty string.
	/// </summary>
	public static string PrintDictionary(Dictionary<string,object> dictionary) 
	{
		string returnString = String.Empty;
		if (dictionary != null) 
		{
			foreach(KeyValuePair<string,object> item in dictionary) 
			{
				returnString += item.Key + " => " + (item.Value == null ? String.Empty : item.Value.ToString()) + "\n";
			}
		}
		return returnString;
	}
	
	private static string GetTag()
	{
		return "[Analytics] ";
	}
}
