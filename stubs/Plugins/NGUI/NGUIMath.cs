// Stand-in for the NGUI plug-in: the maths the scroll view, springs and tables use.
using UnityEngine;

public static class NGUIMath
{
	// Share of the way a spring of that strength covers in deltaTime seconds (stepped per
	// millisecond, at most one second).
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		int iMs = Mathf.RoundToInt(deltaTime * 1000f);
		float fStep = Mathf.Clamp01(0.001f * strength);
		return 1f - Mathf.Pow(1f - fStep, iMs);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	// Moves part of the momentum out (returned as the offset for this frame) and dampens the rest.
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		float fDampening = Mathf.Clamp01(1f - strength * 0.001f);
		int iMs = Mathf.RoundToInt(deltaTime * 1000f);
		Vector3 vTotal = Vector3.zero;
		for (int i = 0; i < iMs; ++i)
		{
			velocity *= fDampening;
			vTotal += velocity * 0.06f;
		}
		return vTotal;
	}

	// Bounds of the active widgets under content (content included), in relativeTo's space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool bAny = false;
		Vector3 vMin = Vector3.zero;
		Vector3 vMax = Vector3.zero;
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled)
			{
				continue;
			}
			Vector2 half = w.localSize * 0.5f;
			Transform t = w.cachedTransform;
			for (int c = 0; c < 4; ++c)
			{
				Vector3 corner = new Vector3((c & 1) == 0 ? -half.x : half.x, (c & 2) == 0 ? -half.y : half.y, 0f);
				Vector3 v = relativeTo.InverseTransformPoint(t.TransformPoint(corner));
				if (!bAny)
				{
					vMin = v;
					vMax = v;
					bAny = true;
				}
				else
				{
					vMin = Vector3.Min(vMin, v);
					vMax = Vector3.Max(vMax, v);
				}
			}
		}
		if (!bAny)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}
}
