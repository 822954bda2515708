// Stand-in for the Unity engine: UnityEngine.CustomYieldInstruction (an enumerator that keeps the coroutine
// waiting, one frame at a time, while keepWaiting is true).
using System.Collections;

namespace UnityEngine
{
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}
}
