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

		/// <summary>
		/// Listeners are only stored; this class never calls them, unlike Unity's UnityEvent.
		/// </summary>
		public void AddListener(UnityAction call)
		{
			Listeners.Add(call);
		}
	}
}
