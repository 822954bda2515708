// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase. Persistent listeners are the ones
// wired in the Unity editor and stored in the scene; the stand-in has no editor and no scene files, so
// an event never has any. Listeners added from code (runtime listeners) are kept by the subclasses.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		public int GetPersistentEventCount()
		{
			return 0;
		}
	}
}
