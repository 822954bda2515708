// Stand-in for the Unity engine: UnityEngine.AnimationCurve (Hermite curve through keys, clamped outside them).
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		private Keyframe[] m_Curve;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Curve = keys ?? new Keyframe[0];
		}

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		// A straight line: both tangents are the slope, so evaluation is linear between the two keys.
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float fSlope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, fSlope), new Keyframe(timeEnd, valueEnd, fSlope, 0f));
		}

		public float Evaluate(float time)
		{
			if (m_Curve.Length == 0)
			{
				return 0f;
			}
			if (time <= m_Curve[0].time)
			{
				return m_Curve[0].value;
			}
			Keyframe pLast = m_Curve[m_Curve.Length - 1];
			if (time >= pLast.time)
			{
				return pLast.value;
			}
			int i = 1;
			while (m_Curve[i].time < time)
			{
				i++;
			}
			Keyframe k0 = m_Curve[i - 1], k1 = m_Curve[i];
			float fDt = k1.time - k0.time;
			if (fDt <= 0f)
			{
				return k1.value;
			}
			float s = (time - k0.time) / fDt, s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
			return h00 * k0.value + h10 * fDt * k0.outTangent + h01 * k1.value + h11 * fDt * k1.inTangent;
		}
	}
}
