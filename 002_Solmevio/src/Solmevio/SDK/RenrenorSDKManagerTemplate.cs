using System.Collections.Generic;
using Solmevio.Patterns;
using UnityEngine;

namespace Solmevio.SDK
{
	public abstract class RenrenorSDKManagerTemplate<T> : SingletonComponent<T> where T : RenrenorSDKManagerTemplate<T>
	{
		[SerializeField]
		MonoBehaviour[] m_MonoRefList;
		List<IRenrenorSDK> m_pSDKList = new List<IRenrenorSDK>();

		protected RenrenorSDKManagerTemplate()
		{
		}

		//-----------------------------------------------------------------------------------
		protected override void Awake()
		{
			base.Awake ();
			if (m_MonoRefList != null) {
				for (int i = 0; i < m_MonoRefList.Length; ++i) {
					// A reference that is no SDK throws in Awake, and a null entry is added as null.
					m_pSDKList.Add((IRenrenorSDK)m_MonoRefList[i]);
				}
			}
		}

		//-----------------------------------------------------------------------------------
		protected List<IRenrenorSDK> GetComponents()
		{
			return m_pSDKList;
		}
	}
}
