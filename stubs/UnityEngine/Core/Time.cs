// Stand-in for the Unity engine: UnityEngine.Time, a simulated clock. Every frame lasts EngineHost.FixedStep
// unscaled seconds (deterministic); scaled time advances by that times timeScale. Inside FixedUpdate, time and
// deltaTime report the fixed step's clock, as in Unity.
using System;

namespace UnityEngine
{
	public class Time
	{
		internal static double s_dTime;
		internal static double s_dUnscaledTime;
		internal static double s_dFixedTime;
		internal static float s_fDeltaTime;
		internal static float s_fUnscaledDeltaTime;
		internal static int s_iFrameCount;
		internal static bool s_bInFixedStep;
		private static float s_fTimeScale = 1f;
		private static float s_fFixedDeltaTime = 0.02f;
		private static float s_fMaximumDeltaTime = 1f / 3f;

		internal static void ResetClock()
		{
			s_dTime = 0;
			s_dUnscaledTime = 0;
			s_dFixedTime = 0;
			s_fDeltaTime = 0f;
			s_fUnscaledDeltaTime = 0f;
			s_iFrameCount = 0;
			s_bInFixedStep = false;
			s_fTimeScale = 1f;
			s_fFixedDeltaTime = 0.02f;
			s_fMaximumDeltaTime = 1f / 3f;
		}

		public static float time
		{
			get { return s_bInFixedStep ? (float)s_dFixedTime : (float)s_dTime; }
		}

		public static float deltaTime
		{
			get { return s_bInFixedStep ? s_fFixedDeltaTime : s_fDeltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)s_dUnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_fUnscaledDeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			// This is the simulated unscaled frame clock, so it stays the same within a frame.
			// Unity's realtimeSinceStartup reads real wall-clock time.
			get { return (float)s_dUnscaledTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fFixedDeltaTime; }
			set { s_fFixedDeltaTime = Math.Max(value, 0.0001f); }
		}

		public static float maximumDeltaTime
		{
			get { return s_fMaximumDeltaTime; }
			set { s_fMaximumDeltaTime = Math.Max(value, s_fFixedDeltaTime); }
		}

		public static float timeScale
		{
			get { return s_fTimeScale; }
			set
			{
				if (value < 0f || float.IsNaN(value))
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				s_fTimeScale = Math.Min(value, 100f);
			}
		}

		public static int frameCount
		{
			get { return s_iFrameCount; }
		}
	}
}
