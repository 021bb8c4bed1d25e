// Stand-in for the social networks (Twitter, Facebook and its app events): nothing is opened or posted; each request is recorded.
using System.Collections.Generic;

public static class SocialNetwork
{
	public class Request
	{
		/// <summary>"open", "post", "event" or "purchase".</summary>
		public string kind;
		public string network;
		public string text;
		public string link;
		public Dictionary<string, object> parameters;

		public override string ToString()
		{
			return kind + " " + network + " " + text + " " + link;
		}
	}

	/// <summary>Every request, oldest first.</summary>
	public static readonly List<Request> requests = new List<Request>();

	/// <summary>Opens the network's page at url (a follow or like page).</summary>
	public static void OpenPage(string network, string url)
	{
		requests.Add(new Request { kind = "open", network = network, link = url });
	}

	/// <summary>Posts text with a link on the player's account.</summary>
	public static void Post(string network, string text, string link)
	{
		requests.Add(new Request { kind = "post", network = network, text = text, link = link });
	}

	public static void LogEvent(string name, Dictionary<string, object> parameters)
	{
		requests.Add(new Request { kind = "event", network = "Facebook", text = name, parameters = parameters });
	}

	public static void LogPurchase(float price, string currency, Dictionary<string, object> parameters)
	{
		requests.Add(new Request { kind = "purchase", network = "Facebook", text = price + " " + currency, parameters = parameters });
	}

	public static void Clear()
	{
		requests.Clear();
	}
}
