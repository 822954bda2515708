// Stand-in for the Unity engine: UnityEngine.ParticleSystem. Emits and draws nothing; keeps its settings
// and a playing state on the scaled game clock (Time.time): a system that does not loop plays for its
// duration plus the particles' lifetime. Play and Stop act on the child systems too, as in Unity.
// (Unity sets duration only through its modules; here it has a setter for the Host.)
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField]
		private float m_Duration = 5f;
		[SerializeField]
		private float m_StartLifetime = 5f;
		[SerializeField]
		private float m_StartSize = 1f;
		[SerializeField]
		private bool m_Looping = true;
		[SerializeField]
		private bool m_PlayOnAwake = true;
		private bool m_bPlaying;
		private float m_fStartTime;

		public float duration
		{
			get { return m_Duration; }
			set { m_Duration = value; }
		}

		public float startSize
		{
			get { return m_StartSize; }
			set { m_StartSize = value; }
		}

		public bool loop
		{
			get { return m_Looping; }
			set { m_Looping = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (m_bPlaying && !m_Looping && Time.time - m_fStartTime >= m_Duration + m_StartLifetime)
					m_bPlaying = false;
				return m_bPlaying;
			}
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem pSystem in Systems(withChildren))
			{
				if (!pSystem.isPlaying)
				{
					pSystem.m_bPlaying = true;
					pSystem.m_fStartTime = Time.time;
				}
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem pSystem in Systems(withChildren))
				pSystem.m_bPlaying = false;
		}

		private ParticleSystem[] Systems(bool bWithChildren)
		{
			return bWithChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
