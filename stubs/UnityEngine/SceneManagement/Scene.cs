// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene (a handle to a scene; an invalid one,
// as GetSceneByName returns for a scene that is not loaded, answers isLoaded false).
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

		public bool isLoaded
		{
			get { return Data != null && Data.m_bLoaded; }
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
