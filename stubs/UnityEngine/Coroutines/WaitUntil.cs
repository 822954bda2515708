// Stand-in for the Unity engine: UnityEngine.WaitUntil (waits until the predicate is true).
using System;

namespace UnityEngine
{
	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_pPredicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_pPredicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_pPredicate(); }
		}
	}
}
