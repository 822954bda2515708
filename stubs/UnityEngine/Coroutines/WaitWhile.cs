// Stand-in for the Unity engine: UnityEngine.WaitWhile (waits while the predicate is true).
using System;

namespace UnityEngine
{
	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_pPredicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_pPredicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_pPredicate(); }
		}
	}
}
