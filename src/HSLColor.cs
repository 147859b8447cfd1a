/*
 * Holds a color as hue in degrees, saturation, lightness and alpha, and converts to and from a
 * Unity Color through FromRGBA, ToRGBA and the implicit operators.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;

	public HSLColor(float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}

	public HSLColor(float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1f;
	}

	public HSLColor(Color c)
	{
		HSLColor hSLColor = HSLColor.FromRGBA(c);
		this.h = hSLColor.h;
		this.s = hSLColor.s;
		this.l = hSLColor.l;
		this.a = hSLColor.a;
	}

	public static HSLColor FromRGBA(Color c)
	{
		float alpha = c.a;
		float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
		float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
		float lightness = (min + max) / 2f;
		float saturation;
		float hue;
		if (min == max)
		{
			saturation = 0f;
			hue = 0f;
		}
		else
		{
			float range = max - min;
			// Example: pure red (1,0,0) gives min 0, max 1, lightness 0.5 and saturation 1/1 = 1.
			saturation = ((lightness > 0.5f) ? (range / (2f - (max + min))) : (range / (max + min)));
			hue = 0f;
			if (c.r == max)
			{
				hue = (c.g - c.b) / range;
			}
			else if (c.g == max)
			{
				hue = 2f + (c.b - c.r) / range;
			}
			else if (c.b == max)
			{
				hue = 4f + (c.r - c.g) / range;
			}
			// Repeat wraps negative sectors into the range 0–360; for example, (1,0,0.5) gives
			// -0.5 × 60 = -30, which is stored as 330.
			hue = Mathf.Repeat(hue * 60f, 360f);
		}
		return new HSLColor(hue, saturation, lightness, alpha);
	}

	public Color ToRGBA()
	{
		float a = this.a;
		float upper;
		if (this.l <= 0.5f)
		{
			upper = this.l * (1f + this.s);
		}
		else
		{
			upper = this.l + this.s - this.l * this.s;
		}
		float lower = 2f * this.l - upper;
		float r;
		float g;
		float b;
		if (this.s == 0f)
		{
			float gray = this.l;
			b = gray;
			g = gray;
			r = gray;
		}
		else
		{
			// Red and blue read the hue shifted by ±120 degrees; for red at h 0, s 1, l 0.5, upper
			// is 1 and lower is 0, so r = Value at 120 = 1, g = 0 and b = Value at 240 = 0.
			r = HSLColor.Value(lower, upper, this.h + 120f);
			g = HSLColor.Value(lower, upper, this.h);
			b = HSLColor.Value(lower, upper, this.h - 120f);
		}
		return new Color(r, g, b, a);
	}

	private static float Value(float n1, float n2, float hue)
	{
		// Piecewise ramp: the result rises from n1 to n2 over 0–60, holds n2 up to 180, falls back
		// over 180–240 and holds n1 beyond that.
		hue = Mathf.Repeat(hue, 360f);
		float result;
		if (hue < 60f)
		{
			result = n1 + (n2 - n1) * hue / 60f;
		}
		else if (hue < 180f)
		{
			result = n2;
		}
		else if (hue < 240f)
		{
			result = n1 + (n2 - n1) * (240f - hue) / 60f;
		}
		else
		{
			result = n1;
		}
		return result;
	}

	public static implicit operator HSLColor(Color src)
	{
		return HSLColor.FromRGBA(src);
	}

	public static implicit operator Color(HSLColor src)
	{
		return src.ToRGBA();
	}
}
