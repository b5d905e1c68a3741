/*
 * Holds a color as hue in degrees from 0 up to 360, saturation, lightness and alpha, and converts
 * to and from Unity Color; the implicit operators let either type stand where the other is
 * expected.
 */
using UnityEngine;

public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;

	public HSLColor (float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}

	public HSLColor (float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1f;
	}

	public HSLColor (Color c)
	{
		HSLColor temp = HSLColor.FromRGBA (c);
		this.h = temp.h;
		this.s = temp.s;
		this.l = temp.l;
		this.a = temp.a;
	}

	public static HSLColor FromRGBA (Color c)
	{
		float h, l, s;
		float a = c.a;
		float min = Mathf.Min (Mathf.Min (c.r, c.g), c.b);
		float max = Mathf.Max (Mathf.Max (c.r, c.g), c.b);

		l = (min + max) / 2;
		// Equal channels mean a grey, which gets hue and saturation 0. Example: pure red (1,0,0)
		// gives min 0, max 1, l 0.5, diff 1, s = 1/1 = 1 and h 0.
		if (min == max) {
			s = 0;
			h = 0;
		} else {
			float diff = max - min;
			// Saturation divides by a different term on each side of l = 0.5.
			s = l <= .5f ? diff / (max + min) : diff / (2 - max - min);

			h = 0;
			if (c.r == max) {
				h = (c.g - c.b) / diff;
			} else if (c.g == max) {
				h = 2 + (c.b - c.r) / diff;
			} else if (c.b == max) {
				h = 4 + (c.r - c.g) / diff;
			}
			// Each sector is 60 degrees wide; Repeat folds negative hues into 0..360.
			h = Mathf.Repeat (h * 60, 360);
		}
		return new HSLColor (h, s, l, a);	
	}

	public Color ToRGBA ()
	{
		float r, g, b;
		float a = this.a;
		float m1;
		float m2 = this.l <= .5f ? this.l * (1 + this.s) : this.l + this.s - this.l * this.s;
		m1 = 2 * this.l - m2;	
		if (this.s == 0) {
			float value = this.l;
			b = value;
			g = value;
			r = value;
		} else {
			// Hue offsets of +120 and -120 pick the red and blue curves. Example: h 0, s 1, l 0.5
			// give m2 1 and m1 0; red reads Value at 120 = 1, green at 0 = 0, and blue at -120,
			// folded to 240, = 0, so red again.
			r = Value (m1, m2, this.h + 120);
			g = Value (m1, m2, this.h);
			b = Value (m1, m2, this.h - 120);
		}
		return new Color (r, g, b, a);
	}

	private static float Value (float n1, float n2, float hue)
	{
		hue = Mathf.Repeat (hue, 360);
		if (hue < 60) {
			return n1 + (n2 - n1) * hue / 60;
		} else if (hue < 180) {
			return n2;
		} else if (hue < 240) {
			return n1 + (n2 - n1) * (240 - hue) / 60;
		} else {
			return n1;
		}
	}
	
	public static implicit operator HSLColor(Color src)
	{
		return HSLColor.FromRGBA(src);
	}
	
	public static implicit operator Color (HSLColor src)
	{
		return src.ToRGBA();
	}
	
}
