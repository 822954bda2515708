// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene (a handle to a scene; an invalid one,
// as GetSceneByName returns for a scene that is not loaded, answers isLoaded false).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly int m_iHandle;

		internal Scene(int iHandle)
		{
			m_iHandle = iHandle;
		}

		private SceneData Data
		{
			get { return SceneManager.GetData(m_iHandle); }
		}

		public int handle
		{
			get { return m_iHandle; }
		}

		public string name
		{
			get { return Data == null ? null : Data.m_sName; }
		}

		public string path
		{
			get { return Data == null ? null : "Assets/" + Data.m_sName + ".unity"; }
		}

		public int buildIndex
		{
			get { return Data == null ? -1 : Data.m_iBuildIndex; }
		}

		public bool isLoaded
		{
			get { return Data != null && Data.m_bLoaded; }
		}

		public int rootCount
		{
			get { return GetRootGameObjects().Length; }
		}

		public bool IsValid()
		{
			return Data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> lRoots = new List<GameObject>();
			SceneData pData = Data;
			if (pData == null || !pData.m_bLoaded)
				return lRoots.ToArray();
			foreach (GameObject pObject in EngineLoop.s_lGameObjects)
			{
				if (!pObject.m_bDestroyed && pObject.m_pTransform.m_pParent == null && pObject.m_pScene == pData && !pObject.m_bAsset)
					lRoots.Add(pObject);
			}
			return lRoots.ToArray();
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_iHandle == rhs.m_iHandle;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_iHandle != rhs.m_iHandle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).m_iHandle == m_iHandle;
		}

		public override int GetHashCode()
		{
			return m_iHandle;
		}
	}
}
