using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Waits the given seconds of real time, so it also passes while timeScale is near zero.
	/// </summary>
	public class WaitForSecondsRealTime : CustomYieldInstruction
	{
		protected float m_fEndTime;

		public WaitForSecondsRealTime(float fSeconds)
		{
			m_fEndTime = Time.realtimeSinceStartup + fSeconds;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_fEndTime; }
		}
	}
}
