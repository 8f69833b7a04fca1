using System;
using System.Globalization;

/// <summary>
/// Text forms of times and amounts for labels.
/// </summary>
public static class StringFormatter
{
	/// <summary>How long ago a time was: "just now", "5m", "3h", "2d".</summary>
	public static string GetTimeAgo(DateTime time)
	{
		TimeSpan span = DateTime.UtcNow - time.ToUniversalTime();
		if (span.TotalMinutes < 1)
			return "just now";
		if (span.TotalHours < 1)
			return (int)span.TotalMinutes + "m";
		if (span.TotalDays < 1)
			return (int)span.TotalHours + "h";
		return (int)span.TotalDays + "d";
	}

	/// <summary>Time left until a time as h:mm:ss, or days and hours when a day or more; 0:00:00 once passed.</summary>
	public static string TimeRemainingFormat(DateTime time)
	{
		TimeSpan span = time.ToUniversalTime() - DateTime.UtcNow;
		if (span < TimeSpan.Zero)
			span = TimeSpan.Zero;
		if (span.TotalDays >= 1)
			return (int)span.TotalDays + "d " + span.Hours + "h";
		return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}

	/// <summary>Local time of day of a (UTC) time, HH:mm.</summary>
	public static string FormatTime(DateTime time)
	{
		return time.ToLocalTime().ToString("HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An amount with the given decimals; with the "K" format amounts from 1000 up are shown in
	/// thousands (1500 gives "1.5K", 20000 gives "20K").
	/// </summary>
	public static string FormatDouble(string format, double value, int decimals)
	{
		if (format == "K" && Math.Abs(value) >= 1000)
			return (value / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "K";
		return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
	}

	/// <summary>A price in the user's currency: "9.99 EUR".</summary>
	public static string GetMoneyFormat(string currency, double value, int decimals)
	{
		return value.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + currency;
	}
}
