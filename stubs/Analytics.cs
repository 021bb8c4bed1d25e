// Stand-in for the analytics plug-ins (Google Analytics v4, Google AdWords, Tapjoy, UnityEngine.Cloud.Analytics): each records what it was given in its public static Recorded list and the game's log, and sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;
	public static readonly List<string> Recorded = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void StartSession()
	{
		// Only adds the call to Recorded and the log; the real GoogleAnalyticsV4 sends each hit to
		// Google Analytics.
		AnalyticsLog.Record(Recorded, "GoogleAnalyticsV4", "StartSession()");
	}

	public void LogScreen(string title)
	{
		AnalyticsLog.Record(Recorded, "GoogleAnalyticsV4", "LogScreen(" + title + ")");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		AnalyticsLog.Record(Recorded, "GoogleAnalyticsV4", string.Format(CultureInfo.InvariantCulture, "LogEvent({0}, {1}, {2}, {3})", eventCategory, eventAction, eventLabel, value));
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		AnalyticsLog.Record(Recorded, "GoogleAnalyticsV4", string.Format(CultureInfo.InvariantCulture, "LogItem({0}, {1}, {2}, {3}, {4}, {5}, {6})", transID, name, sku, category, price, quantity, currencyCode));
	}
}

public static class GoogleAdWordsPlugin
{
	public static readonly List<string> Recorded = new List<string>();

	public static void Init()
	{
		AnalyticsLog.Record(Recorded, "GoogleAdWordsPlugin", "Init()");
	}

	public static void ReportEvent(string eventName)
	{
		AnalyticsLog.Record(Recorded, "GoogleAdWordsPlugin", "ReportEvent(" + eventName + ")");
	}
}

public static class TapjoyManager
{
	public static readonly List<string> Recorded = new List<string>();

	public static bool IsTapjoyEnabled()
	{
		return false;
	}

	public static void ShowOffers()
	{
		AnalyticsLog.Record(Recorded, "TapjoyManager", "ShowOffers()");
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class UnityAnalytics
	{
		public static readonly List<string> Recorded = new List<string>();

		/// <summary>
		/// Gives Ok and starts nothing, and CustomEvent and Transaction send nothing either; the
		/// real Unity Analytics SDK starts a session and uploads events.
		/// </summary>
		public static AnalyticsResult StartSDK(string appId)
		{
			AnalyticsLog.Record(Recorded, "UnityAnalytics", "StartSDK(" + appId + ")");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? string.Empty
				: string.Join(", ", eventData.Select(kv => kv.Key + ": " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			AnalyticsLog.Record(Recorded, "UnityAnalytics", "CustomEvent(" + customEventName + ", {" + data + "})");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			AnalyticsLog.Record(Recorded, "UnityAnalytics", string.Format(CultureInfo.InvariantCulture, "Transaction({0}, {1}, {2}, {3}, {4})", productId, amount, currency, receiptPurchaseData, signature));
			return AnalyticsResult.Ok;
		}
	}
}

static class AnalyticsLog
{
	/// <summary>Records the call and writes it to the game's log, one line.</summary>
	internal static void Record(List<string> recorded, string plugin, string call)
	{
		recorded.Add(call);
		Debug.Log(plugin + "." + call);
	}
}
