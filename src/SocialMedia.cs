using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Twitter and Facebook: following and tweeting for fuel, sharing a result, and the app events.
/// Opening a page and posting go to the network (SocialNetwork); the rewards and their flags are the
/// game's own, kept in PlayerPrefs where MechanicPane reads them too.
/// </summary>
public class SocialMedia
{
	public class Share
	{
		public enum ShareType
		{
			Facebook,
			Twitter
		}

		public string titleId;
		public string textId;
		public string link;
		/// <summary>
		/// The shared picture's address; x and y fill {0} and {1}.
		/// </summary>
		public string pictureFormat;

		public string title;
		public string text;
		public string x = "0";
		public string y = "0";

		public Share(string titleId, string textId, string link, string pictureFormat)
		{
			this.titleId = titleId;
			this.textId = textId;
			this.link = link;
			this.pictureFormat = pictureFormat;
		}

		public string PictureUrl
		{
			get { return string.Format(pictureFormat, x, y); }
		}
	}

	private const string FollowedKey = "TWFollowed";
	private const string PrevTweetKey = "PrevTweetTimeTicks";
	private const string AskedFollowKey = "TWAskedFollow";
	private const string PromoSeenKey = "SocialPromoSeenTicks";
	private const double TweetCooldownHours = 12;
	private const float UsedIconAlpha = 0.15f;
	private const string TwitterPage = "https://twitter.com/intent/follow?screen_name=dragracinggame";

	public static string StoreLink
	{
		get { return "https://play.google.com/store/apps/details?id=" + AndroidBundleId.GetAndroidBundleId(); }
	}

	static SocialMedia _instance;

	public static SocialMedia instance
	{
		get
		{
			if (_instance == null)
				_instance = new SocialMedia();
			return _instance;
		}
	}

	/// <summary>
	/// The mechanic pane's reward icons, dimmed here once their reward is taken.
	/// </summary>
	public static SpriteRenderer followFuelIcon;
	public static SpriteRenderer twitterFuelIcon;

	public static void TryShare(Share share, Share.ShareType shareType)
	{
		SocialNetwork.Post(shareType.ToString(), share.title + "\n" + share.text, share.link + " " + share.PictureUrl);
	}

	public bool CanFollowForFuel()
	{
		return PlayerPrefs.GetInt(FollowedKey, 0) == 0;
	}

	public bool CanTweetForFuel()
	{
		return DateTime.Now >= NextTweetTime();
	}

	DateTime NextTweetTime()
	{
		string ticks = PlayerPrefs.GetString(PrevTweetKey, string.Empty);
		if (string.IsNullOrEmpty(ticks))
			return DateTime.MinValue;
		return new DateTime(Convert.ToInt64(ticks)).AddHours(TweetCooldownHours);
	}

	/// <summary>
	/// Opens the game's Twitter page; the first follow fills the tank.
	/// </summary>
	public void FollowOnTwitter()
	{
		SocialNetwork.OpenPage("Twitter", TwitterPage);
		if (!CanFollowForFuel())
			return;
		PlayerPrefs.SetInt(FollowedKey, 1);
		PlayerPrefs.Save();
		PlayerData.RefillFuel();
		DimIcon(followFuelIcon);
	}

	/// <summary>
	/// Tweets about the game and fills the tank, at most once every 12 hours.
	/// </summary>
	public void TweetForFuel()
	{
		if (!CanTweetForFuel())
			return;
		SocialNetwork.Post("Twitter", StringManager.Get("tweet_for_fuel"), StoreLink);
		PlayerPrefs.SetString(PrevTweetKey, DateTime.Now.Ticks.ToString());
		PlayerPrefs.Save();
		PlayerData.RefillFuel();
		DimIcon(twitterFuelIcon);
	}

	static void DimIcon(SpriteRenderer icon)
	{
		if (icon == null)
			return;
		Color c = icon.color;
		c.a = UsedIconAlpha;
		icon.color = c;
	}

	/// <summary>
	/// True while a social reward is there to take.
	/// </summary>
	public bool GetSocialPromoStatus()
	{
		return CanFollowForFuel() || CanTweetForFuel();
	}

	/// <summary>
	/// True when a reward became available after the player last opened the social panel.
	/// </summary>
	public bool IsNewNotificationCenterNotif()
	{
		long seen = Convert.ToInt64(PlayerPrefs.GetString(PromoSeenKey, "0"));
		if (CanFollowForFuel() && seen == 0)
			return true;
		return CanTweetForFuel() && NextTweetTime().Ticks > seen;
	}

	public void NotificationsSeen()
	{
		PlayerPrefs.SetString(PromoSeenKey, DateTime.Now.Ticks.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The first time the social panel opens before the player has followed, offers the follow
	/// reward.
	/// </summary>
	public void CheckAskPopups()
	{
		if (!CanFollowForFuel() || PlayerPrefs.GetInt(AskedFollowKey, 0) != 0)
			return;
		PlayerPrefs.SetInt(AskedFollowKey, 1);
		PlayerPrefs.Save();

		CharacterPopup popup = PopupManager.GetCleanCharPopup();
		popup.Init();
		popup.SetPic("agent");
		popup.SetBody("popup_social_follow");
		popup.SetButtons(
			new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
			new PopupButtonParams(PopupButton.Variant.Orange, FollowFromPopup, true, "popup_sure"));
	}

	void FollowFromPopup()
	{
		if (!Connectivity.Instance.IsConnected())
		{
			PopupManager.CreateNoNetPopup();
			return;
		}
		FollowOnTwitter();
	}

	public void ReportEvent(string eventName, Dictionary<string, object> parameters)
	{
		SocialNetwork.LogEvent(eventName, parameters);
	}

	public void ReportPurchaseEvent(float price, string currency, Dictionary<string, object> parameters)
	{
		SocialNetwork.LogPurchase(price, currency, parameters);
	}
}
