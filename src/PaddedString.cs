using System;

/// <summary>
/// A text that fills a table column: the format "L30" gives the text followed by dashes up to 30
/// characters, so an empty one draws the column's rule line ("{0:L30} | {1:L6}").
/// </summary>
public struct PaddedString : IFormattable
{
	private string text;

	public PaddedString(string text)
	{
		this.text = text ?? string.Empty;
	}

	public static explicit operator PaddedString(string text)
	{
		return new PaddedString(text);
	}

	public string ToString(string format, IFormatProvider formatProvider)
	{
		int width;
		if (string.IsNullOrEmpty(format) || format[0] != 'L' || int.TryParse(format.Substring(1), out width) == false)
		{
			return ToString();
		}
		return ToString().PadRight(width, '-');
	}

	public override string ToString()
	{
		return text ?? string.Empty;
	}
}
