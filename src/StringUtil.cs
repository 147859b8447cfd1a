using System;
using System.Text;

/// <summary>
/// Texts shown to the player: localized UI strings filled with their arguments, and times,
/// levels and weights written out.
/// </summary>
public static class StringUtil
{
	private static System.Random random = new System.Random();

	/// <summary>
	/// The UI string of the downloaded tables, filled with args as string.Format does; a key
	/// that is missing shows as itself.
	/// </summary>
	public static string GetUIString(string key, params object[] args)
	{
		return Fill(key, BlueprintStorage.Instance.GetUIString(key), args);
	}

	/// <summary>
	/// Like GetUIString, from the system strings that ship inside the app, for the screens shown
	/// before the download.
	/// </summary>
	public static string GetAppUIString(string key, params object[] args)
	{
		return Fill(key, AppBlueprintStorage.Instance.GetSystemString(key), args);
	}

	public static string GetLevel(int level)
	{
		return "Lv." + level;
	}

	/// <summary>
	/// A weight in kilograms with one decimal, e.g. 1.25 gives "1.3kg".
	/// </summary>
	public static string GetWeight(float kilograms)
	{
		return kilograms.ToString("0.0") + "kg";
	}

	/// <summary>
	/// The two largest units of the span, e.g. "2d 5h", "3h 20m", "4m"; seconds show only with
	/// withSeconds, or when less than a minute is left. A negative span counts as zero.
	/// </summary>
	public static string GetShortTimeSpanString(TimeSpan span, bool withSeconds = false)
	{
		span = NotNegative(span);
		if (span.TotalDays >= 1)
		{
			return Units((int)span.TotalDays, "d", span.Hours, "h");
		}
		if (span.TotalHours >= 1)
		{
			return Units(span.Hours, "h", span.Minutes, "m");
		}
		if (span.TotalMinutes >= 1)
		{
			return withSeconds ? Units(span.Minutes, "m", span.Seconds, "s") : span.Minutes + "m";
		}
		return span.Seconds + "s";
	}

	/// <summary>
	/// Every unit from the largest that is not zero down to seconds, e.g. "1d 0h 5m 3s", "12m 0s".
	/// </summary>
	public static string GetFullTimeSpanString(TimeSpan span)
	{
		span = NotNegative(span);
		StringBuilder sb = new StringBuilder();
		if (span.TotalDays >= 1)
		{
			sb.Append((int)span.TotalDays).Append("d ");
		}
		if (span.TotalHours >= 1)
		{
			sb.Append(span.Hours).Append("h ");
		}
		if (span.TotalMinutes >= 1)
		{
			sb.Append(span.Minutes).Append("m ");
		}
		return sb.Append(span.Seconds).Append("s").ToString();
	}

	/// <summary>
	/// Hours, minutes and seconds as a clock shows them, e.g. "27:05:09".
	/// </summary>
	public static string GetColonTimeSpanString(TimeSpan span)
	{
		span = NotNegative(span);
		return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}

	/// <summary>
	/// How long ago past was, seen from now, e.g. "3h 20m ago" in the player's language.
	/// </summary>
	public static string GetPastTimeSpanString(DateTime now, DateTime past)
	{
		return GetUIString("Time_Ago", GetShortTimeSpanString(now - past, false));
	}

	/// <summary>
	/// The server time left until end; once it has passed, an empty text with emptyWhenOver, or
	/// else zero time.
	/// </summary>
	public static string GetStringRemainTime(DateTime end, bool emptyWhenOver)
	{
		TimeSpan remain = end - ManagerBase<NetworkManager>.Instance.Now;
		if (remain.Ticks <= 0 && emptyWhenOver)
		{
			return string.Empty;
		}
		return GetFullTimeSpanString(remain);
	}

	/// <summary>
	/// The server time left in the current month.
	/// </summary>
	public static string GetDaysInMonth()
	{
		DateTime now = ManagerBase<NetworkManager>.Instance.Now;
		DateTime nextMonth = new DateTime(now.Year, now.Month, 1).AddMonths(1);
		return GetFullTimeSpanString(nextMonth - now);
	}

	public static string GetLowerCaseString(string text)
	{
		return text.ToLowerInvariant();
	}

	/// <summary>
	/// digits random hexadecimal digits, e.g. for a made-up device id.
	/// </summary>
	public static string GetRandomHexNumber(int digits)
	{
		StringBuilder sb = new StringBuilder(digits);
		for (int i = 0; i < digits; ++i)
		{
			sb.Append("0123456789abcdef"[random.Next(16)]);
		}
		return sb.ToString();
	}

	private static string Fill(string key, string text, object[] args)
	{
		if (text == null)
		{
			text = key;
		}
		return args == null || args.Length == 0 ? text : string.Format(text, args);
	}

	private static TimeSpan NotNegative(TimeSpan span)
	{
		return span.Ticks < 0 ? TimeSpan.Zero : span;
	}

	private static string Units(int major, string majorUnit, int minor, string minorUnit)
	{
		return minor == 0 ? major + majorUnit : major + majorUnit + " " + minor + minorUnit;
	}
}
