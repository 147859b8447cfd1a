using System.Globalization;

/// <summary>
/// Numbers as the player reads them: grouped in thousands in the player's locale (12,345), and
/// epoch seconds as times.
/// </summary>
public static class NumberExternsions
{
	public static string ToNumberString(this int value)
	{
		return value.ToString("N0", NumberFormat());
	}

	public static string ToNumberString(this short value)
	{
		return value.ToString("N0", NumberFormat());
	}

	public static string ToNumberString(this long value)
	{
		return value.ToString("N0", NumberFormat());
	}

	public static string ToNumberString(this float value)
	{
		return value.ToString("N0", NumberFormat());
	}

	/// <summary>
	/// Seconds since 1970-01-01 UTC as a UTC time.
	/// </summary>
	public static System.DateTime ToDateTimeFromEpoch(this long seconds)
	{
		return System.DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
	}

	private static System.IFormatProvider NumberFormat()
	{
		return Locale.Current != null ? Locale.Current.GetNumberFormat() : CultureInfo.InvariantCulture;
	}
}
