// Stand-in for the Unity engine: UnityEngine.SpaceAttribute (inspector spacing).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
	}
}
