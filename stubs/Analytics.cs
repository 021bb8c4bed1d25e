// Stand-in for the analytics plug-ins (Google Analytics v4, Google AdWords, Tapjoy, UnityEngine.Cloud.Analytics): each records what it was given in its public static Recorded list and sends nothing.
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
		Recorded.Add("StartSession()");
	}

	public void LogScreen(string title)
	{
		Recorded.Add("LogScreen(" + title + ")");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Recorded.Add(string.Format(CultureInfo.InvariantCulture, "LogEvent({0}, {1}, {2}, {3})", eventCategory, eventAction, eventLabel, value));
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Recorded.Add(string.Format(CultureInfo.InvariantCulture, "LogItem({0}, {1}, {2}, {3}, {4}, {5}, {6})", transID, name, sku, category, price, quantity, currencyCode));
	}
}

public static class GoogleAdWordsPlugin
{
	public static readonly List<string> Recorded = new List<string>();

	public static void Init()
	{
		Recorded.Add("Init()");
	}

	public static void ReportEvent(string eventName)
	{
		Recorded.Add("ReportEvent(" + eventName + ")");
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
		Recorded.Add("ShowOffers()");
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

		public static AnalyticsResult StartSDK(string appId)
		{
			Recorded.Add("StartSDK(" + appId + ")");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? string.Empty
				: string.Join(", ", eventData.Select(kv => kv.Key + ": " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			Recorded.Add("CustomEvent(" + customEventName + ", {" + data + "})");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Recorded.Add(string.Format(CultureInfo.InvariantCulture, "Transaction({0}, {1}, {2}, {3}, {4})", productId, amount, currency, receiptPurchaseData, signature));
			return AnalyticsResult.Ok;
		}
	}
}
