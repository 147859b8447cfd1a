using System.Globalization;

/// <summary>
/// Numbers as the player reads them: grouped in thousands in the player's locale (12,345).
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

	private static System.IFormatProvider NumberFormat()
	{
		return Locale.Current != null ? Locale.Current.GetNumberFormat() : CultureInfo.InvariantCulture;
	}
}
