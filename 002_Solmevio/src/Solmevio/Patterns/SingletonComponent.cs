/*
 * Tracks one scene component per derived type T: Awake registers the component, and GetInstance
 * otherwise searches the scene with FindObjectOfType.
 */
using UnityEngine;

namespace Solmevio.Patterns
{
	
	public abstract class SingletonComponent< T > : MonoBehaviour where T : SingletonComponent< T >
	{
		protected bool m_bLoadOnce = false;
		protected SingletonComponent()
		{
		}
		
	#region Singletons
		static T m_pInstance = null;
		
		public static T GetInstance()
		{
			if ( m_pInstance == null )
			{
				m_pInstance = FindObjectOfType< T >();
			}
			return m_pInstance;
		}
		
		public static T Instance { get { return GetInstance(); } }
		
		protected virtual void Awake()
		{
			// With m_bLoadOnce set, a later copy destroys only this component, not its GameObject;
			// otherwise the most recent Awake takes over.
			if ( m_bLoadOnce && m_pInstance != null && m_pInstance != this )
			{
				Destroy(this);
				return;
			}
			m_pInstance = ( T ) this;
		}
		
		public static bool HasInstance(){ return m_pInstance != null; }
	#endregion
	}
}
