// Stand-in for the Unify-wiki HSBColor script: a colour as hue, saturation, brightness and alpha (each 0..1),
// converted to and from UnityEngine.Color.
using UnityEngine;

public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float fMax = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float fMin = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float fRange = fMax - fMin;
		float fHue = 0f;
		if (fRange > 0f)
		{
			if (fMax == color.r)
			{
				fHue = (color.g - color.b) / fRange;
				if (fHue < 0f)
				{
					fHue += 6f;
				}
			}
			else if (fMax == color.g)
			{
				fHue = (color.b - color.r) / fRange + 2f;
			}
			else
			{
				fHue = (color.r - color.g) / fRange + 4f;
			}
		}
		return new HSBColor(fHue / 6f, fMax > 0f ? fRange / fMax : 0f, fMax, color.a);
	}

	public Color ToColor()
	{
		float fBright = Mathf.Clamp01(b);
		float fSat = Mathf.Clamp01(s);
		if (fSat <= 0f)
		{
			return new Color(fBright, fBright, fBright, a);
		}
		float fSector = (h - Mathf.Floor(h)) * 6f;
		int iSector = (int)fSector % 6;
		float fFraction = fSector - Mathf.Floor(fSector);
		float p = fBright * (1f - fSat);
		float q = fBright * (1f - fSat * fFraction);
		float t = fBright * (1f - fSat * (1f - fFraction));
		switch (iSector)
		{
			case 0: return new Color(fBright, t, p, a);
			case 1: return new Color(q, fBright, p, a);
			case 2: return new Color(p, fBright, t, a);
			case 3: return new Color(p, q, fBright, a);
			case 4: return new Color(t, p, fBright, a);
			default: return new Color(fBright, p, q, a);
		}
	}
}
