// Stand-in for the Unity engine: UnityEngine.Behaviour (a component that can be enabled or disabled;
// enabling sends OnEnable, disabling OnDisable, when its object is active).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				EngineLoop.Sync(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_bEnabled && m_pGameObject != null && m_pGameObject.activeInHierarchy; }
		}

		internal override bool IsEnabledForLifecycle
		{
			get { return m_bEnabled; }
		}
	}
}
