// Stand-in for the Unity engine: UnityEngine.Animation (legacy). Keeps its clips and their play states
// (see AnimationState); moves nothing. Nothing gives it clips in this build, so a clip asked for by
// name is not there.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		[SerializeField]
		private List<AnimationClip> m_Animations = new List<AnimationClip>();
		private Dictionary<string, AnimationState> m_pStates;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationClip pClip in m_Animations)
				{
					if (pClip != null && pClip.name == name)
						return State(pClip);
				}
				return null;
			}
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState pState = this[name];
			return pState != null ? pState.clip : null;
		}

		public bool IsPlaying(string name)
		{
			AnimationState pState = this[name];
			return pState != null && pState.enabled;
		}

		// Plays from the state's current time (a stopped state is at 0; time can be set before, e.g. to play backwards).
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState pState = this[animation];
			if (pState == null)
				return false;

			foreach (AnimationClip pClip in m_Animations)
			{
				if (pClip != null && pClip.name != animation)
					Stop(pClip.name);
			}
			pState.enabled = true;
			return true;
		}

		// No blending is shown, so a cross-fade is a Play.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		public void Stop(string name)
		{
			AnimationState pState = this[name];
			if (pState != null)
			{
				pState.enabled = false;
				pState.time = 0f;
			}
		}

		private AnimationState State(AnimationClip pClip)
		{
			AnimationState pState;
			if (!States.TryGetValue(pClip.name, out pState))
			{
				pState = new AnimationState(pClip.name, pClip);
				States[pClip.name] = pState;
			}
			return pState;
		}

		private Dictionary<string, AnimationState> States
		{
			get { return m_pStates ?? (m_pStates = new Dictionary<string, AnimationState>()); }
		}
	}
}
