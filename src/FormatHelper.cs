using System.Globalization;

public static class FormatHelper
{
	public static NumberFormatInfo numberFormatter = CultureInfo.InvariantCulture.NumberFormat;

	/// <summary>
	/// A countdown as m:ss, or h:mm:ss from an hour up.
	/// </summary>
	public static string FormatSeconds(int seconds)
	{
		int hours = seconds / 3600;
		int minutes = seconds / 60 % 60;
		if (hours > 0)
			return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds % 60);
		return string.Format("{0}:{1:00}", minutes, seconds % 60);
	}

	/// <summary>
	/// A race time given in milliseconds as s.ff (m:ss.ff from a minute up); without hundredths the
	/// whole seconds only.
	/// </summary>
	public static string FormatTimeMillis(this int millis, bool hundredths)
	{
		int minutes = millis / 60000;
		int seconds = millis / 1000 % 60;
		string text = minutes > 0 ? string.Format("{0}:{1:00}", minutes, seconds) : seconds.ToString();
		return hundredths ? string.Format("{0}.{1:00}", text, millis % 1000 / 10) : text;
	}

	/// <summary>
	/// A price as its cash and its premium currency, each part shown only when there is some, e.g.
	/// "2,000 cash + 5 gold"; the free label when it has neither.
	/// </summary>
	public static string FormatPrice(Price price)
	{
		var parts = new System.Collections.Generic.List<string>();
		if (price.HasCashPrice())
			parts.Add(price.Cash.ToString("n0", numberFormatter) + " cash");
		if (price.HasPremiumPrice())
			parts.Add(price.PremiumCurrency.ToString("n0", numberFormatter) + " gold");
		return parts.Count > 0 ? string.Join(" + ", parts) : StringManager.Get("upgrades_free");
	}

	public static string IntToOrdinal(this int number)
	{
		if (number % 100 >= 11 && number % 100 <= 13)
			return number + "th";
		switch (number % 10)
		{
		case 1:
			return number + "st";
		case 2:
			return number + "nd";
		case 3:
			return number + "rd";
		default:
			return number + "th";
		}
	}

	/// <summary>
	/// Texts longer than maxLength are cut and end with "...", maxLength characters in all.
	/// </summary>
	public static string ShortenTo(this string text, int maxLength)
	{
		if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
			return text;
		return text.Substring(0, maxLength - 3) + "...";
	}
}
