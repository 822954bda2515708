using System.Collections.Generic;
using Solmevio.Patterns;
using UnityEngine;

namespace Solmevio.SDK
{
	public abstract class RenrenorSDKManagerTemplate<T> : SingletonComponent<T> where T : RenrenorSDKManagerTemplate<T>
	{
		[SerializeField]
		MonoBehaviour[] m_MonoRefList;
		List<T> m_pSDKList = new List<T>();

		protected RenrenorSDKManagerTemplate()
		{
		}

		//-----------------------------------------------------------------------------------
		protected override void Awake()
		{
			base.Awake ();
			if (m_MonoRefList != null) {
				for (int i = 0; i < m_MonoRefList.Length; ++i) {
					// The cast goes through object because MonoBehaviour does not convert to T
					// directly. A reference of another type throws in Awake, and a null entry is
					// added as null.
					m_pSDKList.Add((T)(object)m_MonoRefList[i]);
				}
			}
		}

		//-----------------------------------------------------------------------------------
		protected List<T> GetComponents()
		{
			return m_pSDKList;
		}
	}
}
