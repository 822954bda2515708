// Stand-in for the Spine runtime: Spine.Unity.SkeletonAnimation, a skeleton component that plays AnimationName on
// track 0 from its start. It draws nothing. The skeleton data asset is replaced by the animation's length and its
// events (m_Duration, m_EventNames at m_EventTimes). The animation advances with the game clock while the component
// is enabled and active, so disabling it pauses the animation.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;
		public float m_Duration;
		public string[] m_EventNames = new string[0];
		public float[] m_EventTimes = new float[0];

		private Spine.AnimationState m_pState;

		public Spine.AnimationState state
		{
			get
			{
				if (m_pState == null)
				{
					m_pState = new Spine.AnimationState();
					m_pState.SetAnimation(0, AnimationName, loop, m_Duration, Spine.AnimationState.Timeline(m_EventNames, m_EventTimes));
				}
				return m_pState;
			}
		}

		private void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
