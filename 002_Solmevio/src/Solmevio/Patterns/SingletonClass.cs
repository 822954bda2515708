/*
 * Lazily creates one shared instance per derived type T the first time GetInstance or Instance is
 * read.
 */
namespace Solmevio.Patterns
{
	public abstract class SingletonClass< T > where T : SingletonClass< T >, new()
	{
		/// <summary>
		/// Static per closed generic type, so each T keeps its own instance.
		/// </summary>
		protected static T m_pInstance = default( T );
		protected SingletonClass()
		{
		}
		
		public static T GetInstance()
		{
			if ( m_pInstance == null )
			{
				m_pInstance = new T();
			}
			return m_pInstance;
		}
		
		public static T Instance { get { return GetInstance(); } }
		
		public static bool HasInstance(){ return m_pInstance != null; }
	}
}
