// Stand-in for the Spine runtime: Spine.Unity.SkeletonAnimator, a skeleton whose animations the Unity Animator
// drives. It draws nothing. Without skeleton data or animator clips it loops one animation, AnimationName, of
// m_Duration seconds, and reports that animation's events (m_EventNames at m_EventTimes) through AnimationEvent,
// at full weight, while the component is enabled and active.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimator : MonoBehaviour
	{
		public delegate void AnimationEventDelegate(Spine.Event e, float weight);

		public event AnimationEventDelegate AnimationEvent;

		public string AnimationName;
		public float m_Duration;
		public string[] m_EventNames = new string[0];
		public float[] m_EventTimes = new float[0];

		private Spine.AnimationState m_pState;

		private void Update()
		{
			if (m_pState == null)
			{
				m_pState = new Spine.AnimationState();
				m_pState.SetAnimation(0, AnimationName, true, m_Duration, Spine.AnimationState.Timeline(m_EventNames, m_EventTimes));
				m_pState.Event += OnStateEvent;
			}
			m_pState.Update(Time.deltaTime);
		}

		private void OnStateEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
			if (AnimationEvent != null)
				AnimationEvent(e, 1f);
		}
	}
}
