// Stand-in for the Unity engine: UnityEngine.AsyncOperation (a background operation, e.g. an asynchronous
// scene load; a coroutine yielding it resumes once isDone).
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		private bool m_bDone;
		private Action<AsyncOperation> m_pCompleted;

		public bool isDone
		{
			get { return m_bDone; }
		}

		// Loading is instant here: 0.9 (loaded, waiting to be activated, as Unity reports it) until done.
		public float progress
		{
			get { return m_bDone ? 1f : 0.9f; }
		}

		public bool allowSceneActivation { get; set; } = true;

		public int priority { get; set; }

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (m_bDone)
					value(this);
				else
					m_pCompleted += value;
			}
			remove { m_pCompleted -= value; }
		}

		internal void Complete()
		{
			if (m_bDone)
				return;
			m_bDone = true;
			Action<AsyncOperation> pCompleted = m_pCompleted;
			m_pCompleted = null;
			if (pCompleted != null)
				pCompleted(this);
		}
	}
}
