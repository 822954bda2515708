// Stand-in for the Unity engine: UnityEngine.Coroutine (a running coroutine; yielding it waits until it ends).
// The state is driven by CoroutineScheduler: a stack of nested enumerators and what the top one waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_pOwner;
		internal IEnumerator m_pRoutine;
		internal readonly List<IEnumerator> m_lStack = new List<IEnumerator>();
		internal object m_pWait;
		internal int m_iWaitFrame;
		internal long m_lWaitStamp;
		internal double m_dWaitUntil;
		internal bool m_bDone;

		internal Coroutine()
		{
		}
	}
}
