// Stand-in for the small community script HSBColor: hue/saturation/brightness to RGB.
using UnityEngine;

public static class HSBColor
{
	/// <summary>h, s and b in 0..1 (h wraps around); alpha is 1.</summary>
	public static Color ConvertToColor(float h, float s, float b)
	{
		s = Mathf.Clamp01(s);
		b = Mathf.Clamp01(b);
		float sector = Mathf.Repeat(h, 1) * 6;
		int i = Mathf.Min(Mathf.FloorToInt(sector), 5);
		float f = sector - i;
		float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
		switch (i)
		{
			case 0: return new Color(b, t, p);
			case 1: return new Color(q, b, p);
			case 2: return new Color(p, b, t);
			case 3: return new Color(p, q, b);
			case 4: return new Color(t, p, b);
			default: return new Color(b, p, q);
		}
	}
}
