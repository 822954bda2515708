// Stand-in for the Unity engine: UnityEngine.AsyncOperation (a background operation, e.g. an asynchronous
// scene load; a coroutine yielding it resumes once isDone).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		private bool m_bDone;

		public bool isDone
		{
			get { return m_bDone; }
		}

		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_bDone = true;
		}
	}
}
