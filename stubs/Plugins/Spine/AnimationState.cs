// Stand-in for the Spine runtime: Spine.AnimationState, the animations playing on a skeleton's tracks. Without
// skeleton data an animation is its length and its timeline of events; Update advances every track by the time
// given and fires the events passed, in order, wrapping a looping animation and holding a finished one on its last
// frame.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);

		public event EventDelegate Event;

		private sealed class Track
		{
			public bool m_bLoop;
			public float m_fDuration;
			public float m_fTime;
			public Spine.Event[] m_aTimeline;
		}

		private readonly SortedDictionary<int, Track> m_dTracks = new SortedDictionary<int, Track>();

		// Starts the animation on the track from its beginning, replacing what the track played.
		public void SetAnimation(int trackIndex, string animationName, bool loop, float duration, Spine.Event[] timeline)
		{
			Track pTrack = new Track();
			pTrack.m_bLoop = loop;
			pTrack.m_fDuration = duration;
			pTrack.m_aTimeline = timeline ?? new Spine.Event[0];
			m_dTracks[trackIndex] = pTrack;
		}

		public void Update(float delta)
		{
			if (delta <= 0f)
				return;

			foreach (KeyValuePair<int, Track> pEntry in new List<KeyValuePair<int, Track>>(m_dTracks))
			{
				Track pTrack = pEntry.Value;
				if (pTrack.m_fDuration <= 0f || !pTrack.m_bLoop && pTrack.m_fTime >= pTrack.m_fDuration)
					continue;

				float fFrom = pTrack.m_fTime;
				float fTo = fFrom + delta;
				if (!pTrack.m_bLoop && fTo > pTrack.m_fDuration)
					fTo = pTrack.m_fDuration;

				// Every pass over the timeline between the two times, one per loop.
				for (float fLoopStart = fFrom - fFrom % pTrack.m_fDuration; fLoopStart < fTo; fLoopStart += pTrack.m_fDuration)
				{
					foreach (Spine.Event pEvent in pTrack.m_aTimeline)
					{
						float fAt = fLoopStart + pEvent.Time;
						if (fAt > fFrom && fAt <= fTo || fAt == 0f && fFrom == 0f)
							Fire(pEntry.Key, pEvent);
					}
				}
				pTrack.m_fTime = fTo;
			}
		}

		private void Fire(int iTrack, Spine.Event pEvent)
		{
			if (Event != null)
				Event(this, iTrack, pEvent);
		}

		// The events of a timeline from parallel name and time lists.
		internal static Spine.Event[] Timeline(string[] names, float[] times)
		{
			int iCount = names == null || times == null ? 0 : System.Math.Min(names.Length, times.Length);
			Spine.Event[] aEvents = new Spine.Event[iCount];
			for (int i = 0; i < iCount; i++)
				aEvents[i] = new Spine.Event(times[i], new EventData(names[i]));
			return aEvents;
		}
	}
}
