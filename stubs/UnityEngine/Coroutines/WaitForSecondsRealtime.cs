// Stand-in for the Unity engine: UnityEngine.WaitForSecondsRealtime (waits in unscaled time; the clock
// starts when the coroutine first asks).
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float m_fWaitUntil = -1f;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (m_fWaitUntil < 0f)
					m_fWaitUntil = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_fWaitUntil)
					return true;
				m_fWaitUntil = -1f;
				return false;
			}
		}
	}
}
