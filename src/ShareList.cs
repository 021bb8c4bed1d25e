using System.Collections.Generic;

/// <summary>
/// The posts the game can share, filled in just before sharing.
/// </summary>
public static class ShareList
{
	public enum ShareName
	{
		RaceWon
	}

	public static readonly Dictionary<ShareName, SocialMedia.Share> shares = new Dictionary<ShareName, SocialMedia.Share>
	{
		{ ShareName.RaceWon, new SocialMedia.Share("share_race_won_title", "share_race_won_text", SocialMedia.StoreLink,
			"https://content.example/racer/share/race_won.png?x={0}&y={1}") }
	};

	/// <summary>
	/// Fills the share's title and text from their strings with the placeholders in order (null
	/// leaves a text without placeholders), and sets the picture's x and y.
	/// </summary>
	public static void UpdateShareParameters(ShareName name, string[] titlePlaceholders, string[] textPlaceholders, string x, string y)
	{
		SocialMedia.Share share = shares[name];
		share.title = titlePlaceholders == null ? StringManager.Get(share.titleId) : StringManager.Get(share.titleId, titlePlaceholders);
		share.text = textPlaceholders == null ? StringManager.Get(share.textId) : StringManager.Get(share.textId, textPlaceholders);
		share.x = x;
		share.y = y;
	}
}
