// Stand-in for the Unity engine: UnityEngine.AudioClip. Holds no samples; its length follows from the
// sample count and frequency given to Create.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField]
		private int m_Samples;
		[SerializeField]
		private int m_Frequency;

		public float length
		{
			get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip pClip = new AudioClip();
			pClip.name = name;
			pClip.m_Samples = lengthSamples;
			pClip.m_Frequency = frequency;
			return pClip;
		}
	}
}
