// Stand-in for the Unity engine: UnityEngine.AudioSource. Sounds nothing; keeps its settings and a play
// position that runs with the real-time clock (Time.unscaledTime, audio ignores timeScale).
// A clip that is not looped stops at its end and rewinds to 0; a looped one wraps around.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_AudioClip;
		[SerializeField]
		private bool m_Loop;
		[SerializeField]
		private float m_Volume = 1f;
		private bool m_bPlaying;
		private float m_fTime;
		private float m_fClockAtTime;

		public AudioClip clip
		{
			get { return m_AudioClip; }
			set
			{
				Stop();
				m_AudioClip = value;
			}
		}

		public bool loop
		{
			get { return m_Loop; }
			set
			{
				Advance();
				m_Loop = value;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return m_bPlaying;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return m_fTime;
			}
			set
			{
				Advance();
				m_fTime = value;
			}
		}

		// Starts from the current position (0 after Stop or the clip's end); restarts a clip that is playing.
		public void Play()
		{
			Advance();
			if (m_AudioClip == null)
				return;
			if (m_bPlaying)
				m_fTime = 0f;
			m_bPlaying = true;
		}

		// Sounds nothing; the source's own clip and play position are left as they are.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			Advance();
			m_bPlaying = false;
			m_fTime = 0f;
		}

		private void Advance()
		{
			float fNow = Time.unscaledTime;
			if (m_bPlaying && m_AudioClip != null)
			{
				float fLength = m_AudioClip.length;
				m_fTime += fNow - m_fClockAtTime;
				if (m_fTime >= fLength)
				{
					if (m_Loop && fLength > 0f)
						m_fTime %= fLength;
					else
					{
						m_bPlaying = false;
						m_fTime = 0f;
					}
				}
			}
			m_fClockAtTime = fNow;
		}
	}
}
