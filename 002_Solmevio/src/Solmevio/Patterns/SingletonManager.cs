/*
 * Static class with Add, Remove and Clear methods that take Unity Objects and keep no state.
 */
using UnityEngine;

namespace Solmevio.Patterns
{
	public static class SingletonManager
	{
		public static void Add( Object comp )
		{
			
		}
		
		public static void Remove( Object comp )
		{
			
		}
		
		public static void Clear()
		{
			
		}
	}
}
