// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent (no argument).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized]
		private List<UnityAction> m_pListeners = new List<UnityAction>();

		private List<UnityAction> Listeners
		{
			get { return m_pListeners ?? (m_pListeners = new List<UnityAction>()); }
		}

		public void AddListener(UnityAction call)
		{
			Listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Listeners.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			Listeners.Clear();
		}

		// Calls a snapshot, so a listener may add or remove listeners while it runs.
		public void Invoke()
		{
			foreach (UnityAction pCall in Listeners.ToArray())
				pCall();
		}
	}
}
