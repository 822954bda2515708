// Stand-in for the Unity engine: UnityEngine.UnityException (errors the engine API throws).
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
