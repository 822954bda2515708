// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (the script base: coroutines, Invoke, print).
// Its message methods (Awake, Start, Update...) are found by reflection and called by EngineLoop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo pMethod = Messages.Find(GetType(), methodName, value, value != null);
			if (pMethod == null || !typeof(IEnumerator).IsAssignableFrom(pMethod.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			object pRoutine = pMethod.Invoke(this, pMethod.GetParameters().Length == 0 ? null : new object[] { value });
			return StartCoroutine((IEnumerator)pRoutine, methodName);
		}

		private Coroutine StartCoroutine(IEnumerator pRoutine, string sMethodName)
		{
			if (pRoutine == null)
			{
				Debug.LogError("Coroutine couldn't be started because the routine is null!", this);
				return null;
			}
			if (m_bDestroyed || m_pGameObject == null || !m_pGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
				return null;
			}
			return CoroutineScheduler.Start(this, pRoutine, sMethodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(this, routine, null, null);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineScheduler.Stop(this, null, null, methodName);
		}

		public void StopAllCoroutines()
		{
			CoroutineScheduler.StopAll(this);
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		#endregion

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
