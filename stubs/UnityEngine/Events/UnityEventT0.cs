// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent<T0> (one argument).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized]
		private List<UnityAction<T0>> m_pListeners = new List<UnityAction<T0>>();

		private List<UnityAction<T0>> Listeners
		{
			get { return m_pListeners ?? (m_pListeners = new List<UnityAction<T0>>()); }
		}

		// Calls a snapshot, so a listener may add or remove listeners while it runs.
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> pCall in Listeners.ToArray())
				pCall(arg0);
		}
	}
}
