// Stand-in for the Unity engine: UnityEngine.WaitForSeconds (waits in scaled time, so it stalls while
// Time.timeScale is 0).
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}
