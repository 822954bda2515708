using System.Collections;
using UnityEngine;

namespace Solmevio.Utils
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Sets the object active or inactive once fDelay seconds of real time have passed, so it can
		/// follow a fade that runs while the game is paused. A destroyed object is left alone.
		/// </summary>
		public static void ActiveObject(this GameObject pObject, bool bActive, float fDelay)
		{
			if (fDelay <= 0f)
			{
				pObject.SetActive(bActive);
				return;
			}
			Scheduler.Execute(SetActiveAfter(pObject, bActive, fDelay));
		}

		private static IEnumerator SetActiveAfter(GameObject pObject, bool bActive, float fDelay)
		{
			yield return new WaitForSecondsRealTime(fDelay);
			if (pObject != null)
			{
				pObject.SetActive(bActive);
			}
		}
	}
}
