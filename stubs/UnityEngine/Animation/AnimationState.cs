// Stand-in for the Unity engine: UnityEngine.AnimationState, the play state of one clip in an Animation.
// Its time runs with the scaled game clock (Time.time) times speed while it plays. A clip plays once:
// when its time passes the end (or the start, when speed is negative) it stops and rewinds to 0.
namespace UnityEngine
{
	public class AnimationState
	{
		private float m_fTime;
		private float m_fSpeed = 1f;
		private float m_fClockAtTime;
		private bool m_bPlaying;

		internal AnimationState(string sName, AnimationClip pClip)
		{
			name = sName;
			clip = pClip;
		}

		public string name { get; private set; }
		public AnimationClip clip { get; private set; }

		public float length
		{
			get { return clip.length; }
		}

		public bool enabled
		{
			get
			{
				Advance();
				return m_bPlaying;
			}
			set
			{
				Advance();
				m_bPlaying = value;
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

		public float speed
		{
			get { return m_fSpeed; }
			set
			{
				Advance();
				m_fSpeed = value;
			}
		}

		// Brings time up to the clock and ends a play that has run past the clip's end.
		private void Advance()
		{
			float fNow = Time.time;
			if (m_bPlaying)
			{
				m_fTime += (fNow - m_fClockAtTime) * m_fSpeed;
				if (m_fSpeed >= 0f ? m_fTime >= length : m_fTime <= 0f)
				{
					m_bPlaying = false;
					m_fTime = 0f;
				}
			}
			m_fClockAtTime = fNow;
		}
	}
}
