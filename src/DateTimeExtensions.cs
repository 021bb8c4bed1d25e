/*
 * Extension method that turns any DateTime into a Unix timestamp.
 */
using System;

public static class DateTimeExtensions
{
	static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC.
	/// </summary>
	public static long toEpochTime(this DateTime time)
	{
		// ToUniversalTime treats Unspecified kinds as local; the cast drops fractional seconds,
		// rounding toward zero.
		return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
	}
}
