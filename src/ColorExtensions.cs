using UnityEngine;

/// <summary>
/// Colour helpers: the tables keep colours as 0xRRGGBB integers, e.g. 0xFF8000 is orange.
/// </summary>
public static class ColorExtensions
{
	public static Color ToUnityRGB(this int rgb)
	{
		return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
	}

	/// <summary>
	/// The grey of the same brightness (Rec. 601 weights), keeping the alpha.
	/// </summary>
	public static Color Luminance(this Color color)
	{
		float y = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
		return new Color(y, y, y, color.a);
	}
}
