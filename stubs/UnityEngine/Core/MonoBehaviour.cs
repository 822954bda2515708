// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (the script base: coroutines, Invoke, print).
// Its message methods (Awake, Start, Update...) are found by reflection and called by EngineLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started because the routine is null!", this);
				return null;
			}
			if (m_bDestroyed || m_pGameObject == null || !m_pGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
				return null;
			}
			return CoroutineScheduler.Start(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, null, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(this, routine, null);
		}

		public void StopAllCoroutines()
		{
			CoroutineScheduler.StopAll(this);
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this);
		}

		#endregion

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
